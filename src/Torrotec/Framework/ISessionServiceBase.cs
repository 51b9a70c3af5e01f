namespace Torrotec.Framework
{
	/// <summary>
	/// A service that tracks one active session of type T and stores typed custom variables on it.
	/// </summary>
	public interface ISessionServiceBase<T>
	{
		T ActiveSession { get; }

		bool VariableExists<U>(string key);

		void DefineVariable<U>(string key);

		U GetVariable<U>(string key);

		void SetVariable<U>(string key, U value);
	}
}
