/*
 * Adapts IObserver<T> to three events. The constructors attach the given delegates, and each On
 * method raises its event with the observer as sender. Events with no handlers are simply skipped.
 */
using System;

namespace Infrastructure
{
    public sealed class ObserverCallback<T> : IObserver<T>
    {
        #region Class events
        public event EventHandler<T> NextCallback;
        public event EventHandler<Exception> ErrorCallback;
        public event EventHandler CompleteCallback;
        #endregion

        #region  Class Methods

        public ObserverCallback()
        {
        }

        public ObserverCallback(EventHandler<T> onNext)
            : this(onNext, null, null)
        {
        }

        public ObserverCallback(EventHandler<T> onNext, EventHandler<Exception> onError)
            : this(onNext, onError, null)
        {
        }

        public ObserverCallback(EventHandler<T> onNext, EventHandler<Exception> onError, EventHandler onComplete)
        {
            // Adding a null delegate leaves an event unchanged, so omitted callbacks are ignored
            // rather than stored.
            NextCallback += onNext;
            ErrorCallback += onError;
            CompleteCallback += onComplete;
        }

        public void OnNext(T value)
        {
            NextCallback?.Invoke(this, value);
        }

        public void OnError(Exception error)
        {
            // With no ErrorCallback handler, the error is dropped silently rather than rethrown.
            ErrorCallback?.Invoke(this, error);
        }

        public void OnCompleted()
        {
            CompleteCallback?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
