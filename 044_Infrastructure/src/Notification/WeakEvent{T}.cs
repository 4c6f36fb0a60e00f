/*
 * Single-argument weak event. Each subscription is wrapped in a lambda that holds the target only
 * through a WeakReference, calls the stored MethodInfo by reflection, and drops itself from the
 * list once the target is collected. Fire reaches every live handler, or all but one target
 * object. FireFor reaches only targets that implement ISupportDirectTargeting and report the given
 * owner type. Unsubscription works by target object.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Infrastructure.Notification
{
    [DebuggerDisplay("Subscribers: {" + nameof(actions) + ".Count}")]
    public sealed class WeakEvent<T> : WeakEventBase
    {
        public override int NumberOfSubscribers => actions.Count;

        readonly ThreadSafeList<Action<T>> actions = new ThreadSafeList<Action<T>>();

        [DebuggerStepThrough]
        public static WeakEvent<T> operator +(WeakEvent<T> weakEvent, Action<T> action)
        {
            var reference = new WeakReference(action.Target);
            var methodInfo = action.Method;

            Action<T> weakAction = null;
            // The wrapper captures itself through weakAction so it can remove that exact delegate
            // instance from actions.
            weakAction = param =>
            {
                if (reference.Target != null)
                {
                    // The argument goes through an object array; handler exceptions surface as
                    // TargetInvocationException and stop the remaining handlers in the loop.
                    methodInfo.Invoke(reference.Target, new object[] { param });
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

        public static WeakEvent<T> operator -(WeakEvent<T> weakEvent, Action<T> action)
        {
            weakEvent.RemoveHandler(action);
            return weakEvent;
        }

        [DebuggerStepThrough]
        public void Fire(T param)
        {
            // Iterates a copy, so self-removing wrappers do not alter the sequence being walked.
            foreach (var action in actions.ToList())
            {
                action(param);
            }
        }

        public void Fire(T param, object except)
        {
            foreach (var action in actions.ToList().Where(a => !IsReferencing(except, a)))
            {
                action(param);
            }
        }

        public void FireFor(Type targetType, T param)
        {
            // Unlike the two-argument variant, selection goes through GetOwnerType rather than the
            // target's own runtime type.
            foreach (var action in actions.ToList().Where(a => IsReferencingType(targetType, a)))
            {
                action(param);
            }
        }

        public void RemoveHandler(Action<T> action)
        {
            RemoveHandlerFor(action.Target);
        }

        public void RemoveHandlerFor(object obj)
        {
            // A null target returns early without scanning the list.
            if (obj == null)
            {
                return;
            }

            var removableActionWeakRefs = new System.Collections.Generic.List<Action<T>>();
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

        private static bool IsReferencing(object source, Action<T> act)
        {
            if (source != null && act.Target != null)
            {
                var wr = act.Target.GetType().GetField("reference").GetValue(act.Target) as WeakReference;
                if (wr != null && wr.Target == source)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsReferencingType(Type targetType, Action<T> act)
        {
            if (targetType != null && act.Target != null)
            {
                var wr = act.Target.GetType().GetField("reference").GetValue(act.Target) as WeakReference;
                if (wr != null && wr.Target != null)
                {
                    // Targets that do not implement ISupportDirectTargeting are never selected by
                    // FireFor.
                    var ownerTypeAct = wr.Target as ISupportDirectTargeting;
                    if (ownerTypeAct == null)
                    {
                        return false;
                    }
                    else if (ownerTypeAct.GetOwnerType() == targetType)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
