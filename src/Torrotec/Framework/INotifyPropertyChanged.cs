namespace Torrotec.Framework
{
	/// <summary>
	/// An entity that tells its listeners which of its properties changed; the state tracker fires
	/// it for each property that SaveChanges stored.
	/// </summary>
	public interface INotifyPropertyChanged
	{
		event PropertyChangedEventHandler PropertyChanged;

		void FirePropertyChanged(string propertyName, object value);
	}
}
