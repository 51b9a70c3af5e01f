/*
 * Wraps a method with a return value in a strongly typed Func built once by
 * Delegate.CreateDelegate, so each call through IMethodAccessor is a delegate call rather than a
 * reflective invoke. One class exists for each arity from zero to three parameters. source is the
 * first delegate argument and the return type comes last. Every type argument except the return
 * type must be a reference type, as the class constraints require. MethodInfoHelper picks the
 * class and its type arguments from the method's signature.
 */
using System;
using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    public class JitMethodWrapper<TObject, TValue> : IMethodAccessor where TObject : class
    {
        private Func<TObject, TValue> invoker;
        private MethodInfo methodInfo;

        /// <summary>
        /// CreateDelegate throws here when the method's signature does not match the Func type, so
        /// a mismatch shows at construction rather than at call time.
        /// </summary>
        public JitMethodWrapper(MethodInfo methodInfo)
        {
            this.methodInfo = methodInfo;
            invoker =
                (Func<TObject, TValue>)
                    Delegate.CreateDelegate(typeof(Func<TObject, TValue>), methodInfo);
        }

        #region IMethodAccessor members

        object IMethodAccessor.Invoke(object source, params object[] param)
        {
            // A source of another type becomes null through 'as' instead of failing a cast. param
            // is ignored, and a value-type result is boxed.
            return invoker(source as TObject);
        }

        #endregion

        #region properties

        public MethodInfo MethodInfo
        {
            get { return methodInfo; }
        }

        #endregion
    }

    public class JitMethodWrapper<TObject, TParamOne, TValue> : IMethodAccessor
        where TObject : class
        where TParamOne : class
    {
        private Func<TObject, TParamOne, TValue> invoker;
        private MethodInfo methodInfo;

        public JitMethodWrapper(MethodInfo methodInfo)
        {
            this.methodInfo = methodInfo;
            invoker =
                (Func<TObject, TParamOne, TValue>)
                    Delegate.CreateDelegate(typeof(Func<TObject, TParamOne, TValue>), methodInfo);
        }

        #region IMethodAccessor members

        object IMethodAccessor.Invoke(object source, params object[] param)
        {
            // param must hold at least one element, or indexing throws; an argument of the wrong
            // type turns into null.
            return invoker(source as TObject, param[0] as TParamOne);
        }

        #endregion

        #region properties

        public MethodInfo MethodInfo
        {
            get { return methodInfo; }
        }

        #endregion
    }

    public class JitMethodWrapper<TObject, TParamOne, TParamTwo, TValue> : IMethodAccessor
        where TObject : class
        where TParamOne : class
        where TParamTwo : class
    {
        private Func<TObject, TParamOne, TParamTwo, TValue> invoker;
        private MethodInfo methodInfo;

        public JitMethodWrapper(MethodInfo methodInfo)
        {
            this.methodInfo = methodInfo;
            invoker =
                (Func<TObject, TParamOne, TParamTwo, TValue>)
                    Delegate.CreateDelegate(typeof(Func<TObject, TParamOne, TParamTwo, TValue>), methodInfo);
        }

        #region IMethodAccessor members

        object IMethodAccessor.Invoke(object source, params object[] param)
        {
            // param needs at least two elements, taken in order; any extra elements are ignored.
            return invoker(source as TObject, param[0] as TParamOne, param[1] as TParamTwo);
        }

        #endregion

        #region properties

        public MethodInfo MethodInfo
        {
            get { return methodInfo; }
        }

        #endregion
    }

    public class JitMethodWrapper<TObject, TParamOne, TParamTwo, TParamThree, TValue> : IMethodAccessor
        where TObject : class
        where TParamOne : class
        where TParamTwo : class
        where TParamThree : class
    {
        private Func<TObject, TParamOne, TParamTwo, TParamThree, TValue> invoker;
        private MethodInfo methodInfo;

        public JitMethodWrapper(MethodInfo methodInfo)
        {
            this.methodInfo = methodInfo;
            invoker =
                (Func<TObject, TParamOne, TParamTwo, TParamThree, TValue>)
                    Delegate.CreateDelegate(
                        typeof(Func<TObject, TParamOne, TParamTwo, TParamThree, TValue>), methodInfo);
        }

        #region IMethodAccessor members

        object IMethodAccessor.Invoke(object source, params object[] param)
        {
            // param needs at least three elements, passed in order; wrong-typed ones become null.
            return invoker(source as TObject, param[0] as TParamOne, param[1] as TParamTwo,
                param[2] as TParamThree);
        }

        #endregion

        #region properties

        public MethodInfo MethodInfo
        {
            get { return methodInfo; }
        }

        #endregion
    }
}
