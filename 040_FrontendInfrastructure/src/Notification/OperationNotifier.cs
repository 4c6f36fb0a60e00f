/*
 * Wraps an operation on a single enumerable value in a Before/After pair. Before handlers can veto
 * through OperationInfo, and if the action returns false, After is not fired. Unlike
 * MultiOperationNotifier, there is no ExecuteEvent stage. The three Execute variants differ only
 * in whether a source or a target type is passed on to the events.
 */
namespace Frontend.Infrastructure.Notification
{
   using System;
   using System.Collections;
   using System.Collections.Generic;

   using global::Infrastructure.Notification;

   public sealed class OperationNotifier<T> : IHandlerHolder
       where T : IEnumerable
   {
      public WeakEvent<T, OperationInfo> Before { get; set; } = new WeakEvent<T, OperationInfo>();

      public WeakEvent<T> After { get; set; } = new WeakEvent<T>();

      public bool HasSubscribers => this.Before.NumberOfSubscribers > 0 || this.After.NumberOfSubscribers > 0;

      public bool Execute(T item, Func<T, bool> action)
      {
         var operationInfo = new OperationInfo();
         Before.Fire(item, operationInfo);

         if (operationInfo.Cancel)
         {
            return false;
         }

         // A failed action returns false, just like a veto, so the two cases cannot be told apart
         // from the result.
         if (!action(item))
         {
            return false;
         }

         After.Fire(item);

         return true;
      }

      public bool Execute(T item, Func<T, bool> action, object source)
      {
         var operationInfo = new OperationInfo();
         Before.Fire(item, operationInfo, source);

         if (operationInfo.Cancel)
         {
            return false;
         }

         if (!action(item))
         {
            return false;
         }

         After.Fire(item, source);

         return true;
      }

      /// <summary>
      /// Passes targetType to both the Before and the After firing through FireFor. Otherwise the
      /// flow is the same as Execute.
      /// </summary>
      public bool ExecuteFor(Type targetType, T item, Func<T, bool> action)
      {
         var operationInfo = new OperationInfo();
         Before.FireFor(targetType, item, operationInfo);

         if (operationInfo.Cancel)
         {
            return false;
         }

         if (!action(item))
         {
            return false;
         }

         After.FireFor(targetType, item);

         return true;
      }

      /// <summary>
      /// Fires After without running Before or any action.
      /// </summary>
      public void FireAfter(T item)
      {
         After.Fire(item);
      }


      public void RemoveHandlersFor(object obj)
      {
         if (obj == null)
            return;
         Before.RemoveHandlerFor(obj);
         After.RemoveHandlerFor(obj);
      }
   }
}
