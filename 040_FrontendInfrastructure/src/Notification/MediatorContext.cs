/*
 * Gathers Add, Edit and Delete notifiers and a selection for one item type, labelled with the
 * owning mediator's name for the debugger. After a delete completes, the deleted items are also
 * dropped from the selection. BindTo forwards another context's events into this one.
 */
namespace Frontend.Infrastructure.Notification
{
   using System.Collections.Generic;
   using System.Diagnostics;

   using global::Infrastructure.Notification;

   [DebuggerDisplay("MediatorContext<{forName}>: {name}")]
   public sealed class MediatorContext<T> : ISelectionHolder, IHandlerHolder
       where T : class
   {
      private readonly string name;

      private readonly string forName;

      internal MediatorContext(Mediator owner)
      {
         this.name = owner.Name;
         this.forName = typeof(T).Name;

         Add = new MultiOperationNotifier<T>();
         Edit = new MultiOperationNotifier<T>();
         Delete = new MultiOperationNotifier<T>();
         Selection = new Selection<T>();

         // Delete.After fires only when the delete was neither cancelled nor failed, so the
         // selection is pruned only after a successful delete.
         Delete.After += AfterDeletion;
      }

      public MultiOperationNotifier<T> Add { get; set; }

      public MultiOperationNotifier<T> Edit { get; set; }

      public MultiOperationNotifier<T> Delete { get; set; }

      public Selection<T> Selection { get; }

      ISelection ISelectionHolder.Selection => Selection;

      /// <summary>
      /// Forwarding runs one way only: when otherScope fires, the handlers on this context run too.
      /// The lambdas capture this context.
      /// </summary>
      public void BindTo(MediatorContext<T> otherScope)
      {
         // The same OperationInfo is passed on, so a Before handler here can cancel the operation
         // running on otherScope.
         otherScope.Add.Before += (items, operation) => Add.Before.Fire(items, operation);
         otherScope.Add.After += items => Add.After.Fire(items);
         // The same args object is forwarded, so setting Cancel here also cancels otherScope's
         // operation.
         otherScope.Add.ExecuteEvent += args => Add.ExecuteEvent.Fire(args);

         otherScope.Edit.Before += (items, operation) => Edit.Before.Fire(items, operation);
         otherScope.Edit.After += items => Edit.After.Fire(items);
         otherScope.Edit.ExecuteEvent += args => Edit.ExecuteEvent.Fire(args);

         otherScope.Delete.Before += (items, operation) => Delete.Before.Fire(items, operation);
         otherScope.Delete.After += items => Delete.After.Fire(items);
         otherScope.Delete.ExecuteEvent += args => Delete.ExecuteEvent.Fire(args);

         otherScope.Selection.Changed.Before += (items, operation) => Selection.Changed.Before.Fire(items, operation);
         otherScope.Selection.Changed.After += items => Selection.Changed.After.Fire(items);
      }

      public void RemoveHandlersFor(object obj)
      {
         if (obj == null)
            return;
         Add.RemoveHandlersFor(obj);
         Edit.RemoveHandlersFor(obj);
         Delete.RemoveHandlersFor(obj);
         Selection.RemoveHandlersFor(obj);
      }

      private void AfterDeletion(IList<T> elements)
      {
         Selection.Remove(elements);
      }
   }
}
