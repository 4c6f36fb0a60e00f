/*
 * Two-argument variant of the weak event. Subscribers are kept as reflection-invoking wrappers
 * that hold only a WeakReference to the target, so registering does not keep the subscriber alive.
 * Firing goes to all handlers, to all but one target, or only to targets of an exact runtime type.
 * Dead wrappers remove themselves when next invoked, and handler removal matches on the target
 * object read back from each wrapper's captured reference field.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Infrastructure.Notification
{
    [DebuggerDisplay("Subscribers: {" + nameof(actions) + ".Count}")]
    public sealed class WeakEvent<T1, T2> : WeakEventBase
    {
        public override int NumberOfSubscribers => actions.Count;

        readonly ThreadSafeList<Action<T1, T2>> actions = new ThreadSafeList<Action<T1, T2>>();

        [DebuggerStepThrough]
        public static WeakEvent<T1, T2> operator +(WeakEvent<T1, T2> weakEvent, Action<T1, T2> action)
        {
            var reference = new WeakReference(action.Target);
            var methodInfo = action.Method;

            Action<T1, T2> weakAction = null;
            // Both arguments are boxed into an object array for MethodInfo.Invoke; an exception
            // from the handler arrives wrapped in TargetInvocationException and ends the loop in
            // Fire.
            weakAction = (param1, param2) =>
            {
                if (reference.Target != null)
                {
                    methodInfo.Invoke(reference.Target, new object[] { param1, param2 });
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

        public static WeakEvent<T1, T2> operator -(WeakEvent<T1, T2> weakEvent, Action<T1, T2> action)
        {
            weakEvent.RemoveHandler(action);
            return weakEvent;
        }

        [DebuggerStepThrough]
        public void Fire(T1 param1, T2 param2)
        {
            // A snapshot, because a wrapper whose target is gone removes itself during the loop.
            foreach (var action in actions.ToList())
            {
                action(param1, param2);
            }
        }

        public void Fire(T1 param1, T2 param2, object except)
        {
            foreach (var action in actions.ToList().Where(a => !IsReferencing(except, a)))
            {
                action(param1, param2);
            }
        }

        public void FireFor(Type targetType, T1 param1, T2 param2)
        {
            // Matches the target's exact runtime type, so a target of a derived type is not
            // called; a null targetType calls nobody.
            foreach (var action in actions.ToList().Where(a => IsReferencingType(targetType, a)))
            {
                action(param1, param2);
            }
        }

        public void RemoveHandler(Action<T1, T2> action)
        {
            // Removes all handlers of action's target object, whatever their method; a null Target
            // removes nothing.
            RemoveHandlerFor(action.Target);
        }

        public void RemoveHandlerFor(object obj)
        {
            var removableActionWeakRefs = new System.Collections.Generic.List<Action<T1, T2>>();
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

        private static bool IsReferencing(object obj, Action<T1, T2> act)
        {
            if (obj != null && act.Target != null)
            {
                var wr = act.Target.GetType().GetField("reference").GetValue(act.Target) as WeakReference;
                if (wr != null && wr.Target == obj)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsReferencingType(Type targetType, Action<T1, T2> act)
        {
            if (targetType != null && act.Target != null)
            {
                var wr = act.Target.GetType().GetField("reference").GetValue(act.Target) as WeakReference;
                // The null-conditional chain makes a collected target yield null, which never
                // equals targetType.
                if (wr?.Target?.GetType() == targetType)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
