/*
 * Runs an operation on a list of items through a fixed pipeline. Before handlers may veto through
 * OperationInfo, and ExecuteEvent handlers may cancel through their args. If neither cancels, the
 * action runs, and a false result also counts as a cancel. The callbacks queued in AfterEvents
 * then see the final Cancel value, and After fires only on success. The single-item and per-item
 * overloads all lead into OnExecute, with an optional source passed on to the events.
 */
namespace Frontend.Infrastructure.Notification
{
   using System;
   using System.Collections.Generic;

   using global::Infrastructure.Extensions;
   using global::Infrastructure.Notification;

   public sealed class MultiOperationNotifier<T> : IHandlerHolder
   {
      public MultiOperationNotifier()
      {
         Before = new WeakEvent<IList<T>, OperationInfo>();
         After = new WeakEvent<IList<T>>();
         ExecuteEvent = new WeakEvent<ExecuteEventArgs<T>>();
      }

      public WeakEvent<IList<T>> After { get; set; }

      public WeakEvent<IList<T>, OperationInfo> Before { get; set; }

      /// <summary>
      /// True if any of the three events has at least one subscriber.
      /// </summary>
      public bool HasSubscribers => this.Before.NumberOfSubscribers > 0 || this.After.NumberOfSubscribers > 0 || this.ExecuteEvent.NumberOfSubscribers > 0;

      public WeakEvent<ExecuteEventArgs<T>> ExecuteEvent { get; set; }

      public void RemoveHandlersFor(object obj)
      {
         if (obj == null)
         {
            return;
         }

         Before.RemoveHandlerFor(obj);
         After.RemoveHandlerFor(obj);
         ExecuteEvent.RemoveHandlerFor(obj);
      }

      /// <summary>
      /// A single item is wrapped in a one-element array so it goes through the same list pipeline.
      /// </summary>
      public bool Execute(T item, Func<T, bool> action)
      {
         return OnExecute(
                 new[]
                    {
                       item
                    },
                 itemsList => CombineResult(action, itemsList),
                 null);
      }

      public bool Execute(IEnumerable<T> items, Func<T, bool> action)
      {
         return OnExecute(items, itemsList => CombineResult(action, itemsList), null);
      }

      public bool ExecuteMany(IEnumerable<T> items, Func<IList<T>, bool> action)
      {
         return OnExecute(items, action, null);
      }

      public bool Execute(IEnumerable<T> items, Func<T, bool> action, object source)
      {
         return OnExecute(items, itemsList => CombineResult(action, itemsList), source);
      }

      public bool ExecuteMany(IEnumerable<T> items, Func<IList<T>, bool> action, object source)
      {
         return OnExecute(items, action, source);
      }

      public void FireAfter(IEnumerable<T> items)
      {
         After.Fire(items.AsList());
      }

      public void FireAfter(T item)
      {
         After.Fire(new[] { item });
      }

      /// <summary>
      /// Fires only the Before stage, without running any action, and returns true unless a handler
      /// set Cancel.
      /// </summary>
      public bool FireBefore(IEnumerable<T> items)
      {
         var info = new OperationInfo();
         Before.Fire(items.AsList(), info);
         return !info.Cancel;
      }

      public bool FireBefore(T item)
      {
         var info = new OperationInfo();
         Before.Fire(new[] { item }, info);
         return !info.Cancel;
      }

      private bool OnExecute(IEnumerable<T> items, Func<IList<T>, bool> action, object source)
      {
         var itemsList = items.AsList();
         var operationInfo = new OperationInfo();
         // If a Before handler cancels, the method returns false right away, before ExecuteEvent,
         // AfterEvents or After are fired.
         Before.Fire(itemsList, operationInfo, source);

         if (operationInfo.Cancel)
            return false;

         var exeArgs = new ExecuteEventArgs<T>(itemsList);
         ExecuteEvent.Fire(exeArgs, source);

         // A cancel set by an ExecuteEvent handler means the action is never called.
         var cancel = exeArgs.Cancel;
         if (!cancel)
            cancel = !action(itemsList);

         // The AfterEvents callbacks run whether or not the operation was cancelled, and this
         // assignment lets them see why.
         exeArgs.Cancel = cancel;
         exeArgs.AfterEvents.ForEach(e => e(exeArgs));

         if (!cancel)
            After.Fire(itemsList, source);

         return !cancel;
      }

      private bool CombineResult(Func<T, bool> action, IList<T> itemsList)
      {
         var result = true;
         // The &= operator does not short-circuit, so every item is still processed after a
         // failure. For example, results true, false, true give false, but all three actions run.
         foreach (T itemToBeProcessed in itemsList)
         {
            result &= action(itemToBeProcessed);
         }

         return result;
      }
   }
}
