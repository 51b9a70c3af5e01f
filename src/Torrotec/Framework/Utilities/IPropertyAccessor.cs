using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Reads and writes a property on a source object through compiled delegates or reflection.
    /// </summary>
    public interface IPropertyAccessor
    {
        PropertyInfo PropertyInfo { get; }

        object GetValue(object source);

        void SetValue(object source, object value);
    }
}
