/*
 * Calls a method through MethodInfo.Invoke on every call, with no delegate built and no limit on
 * parameter count.
 */
using System.Reflection;

namespace Torrotec.Framework.Utilities
{
    public class AotMethodWrapper : IMethodAccessor
    {
        private MethodInfo methodInfo;

        public AotMethodWrapper(MethodInfo methodInfo)
        {
            this.methodInfo = methodInfo;
        }

        #region IMethodAccessor members

        object IMethodAccessor.Invoke(object source, params object[] param)
        {
            // A null argument array becomes an empty one, which suits parameterless methods.
            return MethodInfo.Invoke(source, param != null ? param : new object[0]);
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
