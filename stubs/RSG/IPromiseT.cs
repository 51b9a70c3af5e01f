// Stand-in for the RSG promise library (RSG.IPromise<T>): a promise of a value of type T.
using System;

namespace RSG
{
    public interface IPromise<T>
    {
        IPromise<T> Then(Action<T> onResolved);

        IPromise<C> Then<C>(Func<T, C> onResolved);

        IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved);

        IPromise<T> Catch(Action<Exception> onRejected);

        void Done();

        void Done(Action<T> onResolved);
    }
}
