// Stand-in for the RSG promise library (RSG.Promise): a promise without a value, and the report of unhandled rejections.
using System;

namespace RSG
{
    public class Promise : IPromise
    {
        // Raised for a rejection that reaches Done() unhandled; with no listener it goes to standard error.
        public static event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

        private readonly Promise<object> inner;

        public Promise() : this(new Promise<object>())
        {
        }

        private Promise(IPromise<object> inner)
        {
            this.inner = (Promise<object>)inner;
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public void Resolve()
        {
            inner.Resolve(null);
        }

        public IPromise Then(Action onResolved)
        {
            return new Promise(inner.Then(v => onResolved()));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return new Promise(inner.Catch(onRejected));
        }

        internal static void ReportUnhandled(Exception error)
        {
            var handler = UnhandledException;
            if (handler != null)
            {
                handler(null, new UnhandledExceptionEventArgs(error, false));
            }
            else
            {
                Console.Error.WriteLine("Unhandled promise rejection: " + error);
            }
        }
    }
}
