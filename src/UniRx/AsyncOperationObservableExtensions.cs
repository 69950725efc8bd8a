/*
 * Wraps a Unity AsyncOperation as an observable driven by a coroutine, emitting the current
 * progress once per frame while the operation runs.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class AsyncOperationObservableExtensions
    {
        /// <summary>
        /// Converts UnityEngine.AsyncOperation to Observable. IObserver.OnNext is called with the progress every frame until AsyncOperation.isDone.
        /// </summary>
        public static IObservable<float> ToObservable(this AsyncOperation asyncOperation)
        {
            if (asyncOperation == null) throw new ArgumentNullException("asyncOperation");

            return Observable.FromCoroutine<float>((observer, cancellationToken) => RunAsyncOperation(asyncOperation, observer, cancellationToken));
        }

        static IEnumerator RunAsyncOperation(AsyncOperation asyncOperation, IObserver<float> observer, CancellationToken cancellationToken)
        {
            while (!asyncOperation.isDone && !cancellationToken.IsCancellationRequested)
            {
                observer.OnNext(asyncOperation.progress);
                yield return null;
            }

            // After cancellation nothing more is emitted, not even completion; a normal finish
            // sends one last progress value before OnCompleted, so a subscriber gets at least one
            // value even when the operation was already done.
            if (!cancellationToken.IsCancellationRequested)
            {
                observer.OnNext(asyncOperation.progress);
                observer.OnCompleted();
            }
        }
    }
}
