namespace Frontend.Infrastructure.Notification
{
   using System.Collections.ObjectModel;

   /// <summary>
   /// The untyped view of a selection.
   /// </summary>
   public interface ISelection
   {
      bool CanClear();

      bool Clear();

      ReadOnlyCollection<object> Get();

      bool Any();
   }

   /// <summary>
   /// A mediator context that holds a selection (and handlers of its events).
   /// </summary>
   public interface ISelectionHolder : IHandlerHolder
   {
      ISelection Selection { get; }
   }
}
