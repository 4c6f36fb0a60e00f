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
   /// A mediator context that holds a selection.
   /// </summary>
   public interface ISelectionHolder
   {
      ISelection Selection { get; }
   }
}
