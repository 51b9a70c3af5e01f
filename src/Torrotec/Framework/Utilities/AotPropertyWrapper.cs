/*
 * Reads and writes a property through PropertyInfo reflection on every call, with no delegates
 * built up front.
 */
using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    public class AotPropertyWrapper : IPropertyAccessor
    {
        private PropertyInfo propertyInfo;

        public AotPropertyWrapper(PropertyInfo info)
        {
            propertyInfo = info;
        }

        public PropertyInfo PropertyInfo
        {
            get { return propertyInfo; }
        }

        #region IPropertyAccessor implementation

        public object GetValue(object source)
        {
            // The null index arguments treat the property as non-indexed.
            return propertyInfo.GetValue(source, null);
        }

        public void SetValue(object source, object value)
        {
            propertyInfo.SetValue(source, value, null);
        }

        #endregion
    }
}
