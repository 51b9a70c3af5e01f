// Stand-in for the RSG promise library (RSG.Promise<T>): settles once; callbacks added after that run at once.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// Instances start empty and are settled only through Resolve or Reject, unlike RSG's
    /// Promise&lt;T&gt;, which also offers a constructor that takes a resolver callback.
    /// </summary>
    public class Promise<T> : IPromise<T>
    {
        private enum State { Pending, Resolved, Rejected }

        private State state;
        private T value;
        private Exception error;
        private List<Action> waiting = new List<Action>();

        public static IPromise<T> Rejected(Exception error)
        {
            var promise = new Promise<T>();
            promise.Reject(error);
            return promise;
        }

        public void Resolve(T value)
        {
            Settle(State.Resolved);
            this.value = value;
            RunWaiting();
        }

        public void Reject(Exception error)
        {
            Settle(State.Rejected);
            this.error = error;
            RunWaiting();
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            return Then(v =>
            {
                onResolved(v);
                return v;
            });
        }

        public IPromise<C> Then<C>(Func<T, C> onResolved)
        {
            var result = new Promise<C>();
            OnSettled(() =>
            {
                C next;
                try
                {
                    next = onResolved(value);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                    return;
                }
                result.Resolve(next);
            }, result.Reject);
            return result;
        }

        public IPromise<C> Then<C>(Func<T, IPromise<C>> onResolved)
        {
            var result = new Promise<C>();
            OnSettled(() =>
            {
                IPromise<C> next;
                try
                {
                    next = onResolved(value);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                    return;
                }
                next.Then((Action<C>)result.Resolve).Catch(result.Reject);
            }, result.Reject);
            return result;
        }

        // The returned promise follows a resolution but stays pending after a handled rejection.
        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<T>();
            OnSettled(() => result.Resolve(value), e =>
            {
                try
                {
                    onRejected(e);
                }
                catch (Exception thrown)
                {
                    result.Reject(thrown);
                }
            });
            return result;
        }

        public void Done()
        {
            OnSettled(() => { }, Promise.ReportUnhandled);
        }

        public void Done(Action<T> onResolved)
        {
            OnSettled(() =>
            {
                try
                {
                    onResolved(value);
                }
                catch (Exception e)
                {
                    Promise.ReportUnhandled(e);
                }
            }, Promise.ReportUnhandled);
        }

        /// <summary>
        /// Settling a second time throws InvalidOperationException in this stub, where RSG throws
        /// its own PromiseStateException.
        /// </summary>
        private void Settle(State newState)
        {
            if (state != State.Pending)
            {
                throw new InvalidOperationException("The promise is already " + state.ToString().ToLowerInvariant() + ".");
            }
            state = newState;
        }

        private void RunWaiting()
        {
            var callbacks = waiting;
            waiting = null;
            foreach (var callback in callbacks)
            {
                callback();
            }
        }

        private void OnSettled(Action onResolved, Action<Exception> onRejected)
        {
            Action callback = () =>
            {
                if (state == State.Resolved)
                {
                    onResolved();
                }
                else
                {
                    onRejected(error);
                }
            };
            if (state == State.Pending)
            {
                waiting.Add(callback);
            }
            else
            {
                callback();
            }
        }
    }
}
