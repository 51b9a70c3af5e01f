/*
 * Caches one JitPropertyWrapper per PropertyInfo in a static dictionary, building it on first
 * request from the property's declaring type and property type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    public static class PropertyInfoHelper
    {
        private static Dictionary<PropertyInfo, IPropertyAccessor> _cache =
            new Dictionary<PropertyInfo, IPropertyAccessor>();

        public static IPropertyAccessor GetAccessor(PropertyInfo propertyInfo)
        {
            IPropertyAccessor wrapper = null;
            if (!_cache.TryGetValue(propertyInfo, out wrapper))
            {
                wrapper = CreateAccessor(propertyInfo);
                _cache.Add(propertyInfo, wrapper);
            }
            return wrapper;
        }

        /// <summary>
        /// There is no reflection-only fallback here. The declaring type must be a reference type
        /// and the property must have a getter, or construction throws.
        /// </summary>
        public static IPropertyAccessor CreateAccessor(PropertyInfo PropertyInfo)
        {
            var wrapperType = typeof(JitPropertyWrapper<,>).MakeGenericType(PropertyInfo.DeclaringType,
                PropertyInfo.PropertyType);
            return (IPropertyAccessor) Activator.CreateInstance(wrapperType, PropertyInfo);
        }
    }
}
