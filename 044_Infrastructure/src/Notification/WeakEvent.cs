/*
 * Holds parameterless handlers without keeping their target objects alive. Each handler is stored
 * as a wrapper lambda that keeps only a WeakReference to the target plus the MethodInfo, and it
 * invokes the method by reflection while the target lives. A wrapper whose target has been
 * collected removes itself from the list the next time it runs. Removal works per target object,
 * by reading the captured reference back out of each wrapper.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Infrastructure.Notification
{
    [DebuggerDisplay("Subscribers: {" + nameof(actions) + ".Count}")]
    public sealed class WeakEvent : WeakEventBase
    {
        public override int NumberOfSubscribers => actions.Count;

        /// <summary>
        /// Holds the wrapper lambdas rather than the subscribers' delegates, so the list roots no
        /// subscriber.
        /// </summary>
        readonly ThreadSafeList<Action> actions = new ThreadSafeList<Action>();

        public static WeakEvent operator +(WeakEvent weakEvent, Action action)
        {
            var reference = new WeakReference(action.Target);
            var methodInfo = action.Method;

            Action weakAction = null;
            // Declared before it is assigned, so the lambda can capture itself and remove that
            // exact instance once the target is gone.
            weakAction = () =>
            {
                if (reference.Target != null)
                {
                    methodInfo.Invoke(reference.Target, null);
                }
                else
                {
                    LogLostMethodCall(methodInfo);
                    weakEvent.actions.Remove(weakAction);
                }
            };

            weakEvent.actions.Add(weakAction);

            return weakEvent;
        }

        public static WeakEvent operator -(WeakEvent weakEvent, Action action)
        {
            weakEvent.RemoveHandler(action);
            return weakEvent;
        }

        public void Fire()
        {
            // Iterates a snapshot, since a wrapper may remove itself from actions while the loop
            // runs.
            foreach (var action in actions.ToList())
            {
                action();
            }
        }

        public void Fire(object except)
        {
            // Skips every handler whose target is except; a null except skips none.
            foreach (var action in actions.ToList().Where(a => !IsReferencing(except, a)))
            {
                action();
            }
        }

        public void RemoveHandler(Action action)
        {
            // Removes every handler registered by the same target object, not only the one for
            // this method.
            RemoveHandlerFor(action.Target);
        }

        public void RemoveHandlerFor(object obj)
        {
            var removableActionWeakRefs = new System.Collections.Generic.List<Action>();
            foreach (var action in actions.ToList())
            {
                if (IsReferencing(obj, action))
                {
                    removableActionWeakRefs.Add(action);
                }
            }
            foreach (var actionWeakRef in removableActionWeakRefs)
            {
                actions.Remove(actionWeakRef);
            }
        }

        private static bool IsReferencing(object source, Action act)
        {
            if (source != null && act.Target != null)
            {
                // The wrapper's target carries the captured WeakReference in a field named
                // reference; the match is by reference identity with source.
                var wr = act.Target.GetType().GetField("reference").GetValue(act.Target) as WeakReference;
                if (wr != null && wr.Target == source)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
