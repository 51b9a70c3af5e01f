using System;
using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Binds the getter and setter as open-instance delegates. The true argument lets private
    /// accessors count.
    /// </summary>
    public class JitPropertyWrapper<TObject, TValue> : IPropertyAccessor where TObject : class
    {
        private Func<TObject, TValue> getter;
        private Action<TObject, TValue> setter;
        private PropertyInfo propertyInfo;

        public JitPropertyWrapper(PropertyInfo PropertyInfo)
        {
            propertyInfo = PropertyInfo;
            // A property without a getter makes CreateDelegate throw in this constructor. One
            // without a setter is wrapped for reading only.
            var getMethodInfo = PropertyInfo.GetGetMethod(true);
            var setMethodInfo = PropertyInfo.GetSetMethod(true);

            getter = (Func<TObject, TValue>) Delegate.CreateDelegate(typeof(Func<TObject, TValue>), getMethodInfo);
            if (setMethodInfo != null)
            {
                setter = (Action<TObject, TValue>) Delegate.CreateDelegate(typeof(Action<TObject, TValue>), setMethodInfo);
            }
        }

        #region IPropertyAccessor implementation

        object IPropertyAccessor.GetValue(object source)
        {
            return getter(source as TObject);
        }

        void IPropertyAccessor.SetValue(object source, object value)
        {
            // The cast throws InvalidCastException for a value of another type, and
            // NullReferenceException for null when TValue is a value type. A read-only property
            // throws NullReferenceException too.
            setter(source as TObject, (TValue) value);
        }

        #endregion

        #region properties

        public PropertyInfo PropertyInfo
        {
            get { return propertyInfo; }
        }

        #endregion
    }
}
