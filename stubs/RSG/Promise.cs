// Stand-in for the RSG promise library (RSG.Promise): a promise without a value, and the report of unhandled rejections.
using System;

namespace RSG
{
    public class Promise : IPromise
    {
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

        // A rejection that reaches Done() unhandled goes to standard error.
        internal static void ReportUnhandled(Exception error)
        {
            Console.Error.WriteLine("Unhandled promise rejection: " + error);
        }
    }
}
