// Stand-in for the RSG promise library (RSG.IPromise): a promise without a value.
using System;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);

        IPromise Catch(Action<Exception> onRejected);
    }
}
