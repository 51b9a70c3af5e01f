/*
 * Turns a MethodInfo into an IMethodAccessor by closing the matching JitMethodWrapper generic type
 * over the method's declaring, parameter and return types. It caches one accessor per MethodInfo
 * in a static dictionary for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    public static class MethodInfoHelper
    {
        private static Dictionary<MethodInfo, IMethodAccessor> _cache = new Dictionary<MethodInfo, IMethodAccessor>();

        /// <summary>
        /// The first request for a method builds its accessor, and later ones return the same
        /// instance. A failed creation throws before Add, so nothing is cached for it.
        /// </summary>
        public static IMethodAccessor GetAccessor(MethodInfo methodInfo)
        {
            IMethodAccessor wrapper = null;
            if (!_cache.TryGetValue(methodInfo, out wrapper))
            {
                wrapper = CreateAccessor(methodInfo);
                _cache.Add(methodInfo, wrapper);
            }
            return wrapper;
        }

        /// <summary>
        /// Only non-void methods with up to three parameters are supported. Example: string
        /// Foo.Bar(string a, object b) becomes JitMethodWrapper&lt;Foo, string, object, string&gt;.
        /// </summary>
        public static IMethodAccessor CreateAccessor(MethodInfo methodInfo)
        {
            // Void methods are refused because every wrapper stores a Func, which needs a return
            // type.
            if (methodInfo.ReturnType == typeof(void))
                throw new NotSupportedException();
            var parameterInfos = methodInfo.GetParameters();

            if (parameterInfos.Length == 0)
            {
                // MakeGenericType throws ArgumentException when the declaring type is a value
                // type, since the wrapper constrains it to class. Activator.CreateInstance hands
                // methodInfo to the wrapper constructor, whose delegate errors surface wrapped in
                // TargetInvocationException.
                var wrapperType = typeof(JitMethodWrapper<,>).MakeGenericType(methodInfo.DeclaringType, methodInfo.ReturnType);
                return (IMethodAccessor) Activator.CreateInstance(wrapperType, methodInfo);
            }
            if (parameterInfos.Length == 1)
            {
                // Parameter types go in declaration order, so param[0] of Invoke maps to the
                // method's first parameter.
                var wrapperType = typeof(JitMethodWrapper<,,>).MakeGenericType(methodInfo.DeclaringType,
                    parameterInfos[0].ParameterType, methodInfo.ReturnType);
                return (IMethodAccessor) Activator.CreateInstance(wrapperType, methodInfo);
            }
            if (parameterInfos.Length == 2)
            {
                var wrapperType = typeof(JitMethodWrapper<,,,>).MakeGenericType(methodInfo.DeclaringType,
                    parameterInfos[0].ParameterType, parameterInfos[1].ParameterType, methodInfo.ReturnType);
                return (IMethodAccessor) Activator.CreateInstance(wrapperType, methodInfo);
            }
            if (parameterInfos.Length == 3)
            {
                var wrapperType = typeof(JitMethodWrapper<,,,,>).MakeGenericType(
                    methodInfo.DeclaringType,
                    parameterInfos[0].ParameterType,
                    parameterInfos[1].ParameterType,
                    parameterInfos[2].ParameterType,
                    methodInfo.ReturnType);
                return (IMethodAccessor) Activator.CreateInstance(wrapperType, methodInfo);
            }
            throw new NotSupportedException("Create accessor only accepts methods with up to 3 parameters.");
        }
    }
}
