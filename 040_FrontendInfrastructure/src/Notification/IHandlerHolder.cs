namespace Frontend.Infrastructure.Notification
{
   /// <summary>
   /// Holds event handlers and can drop every handler that belongs to one subscriber.
   /// </summary>
   public interface IHandlerHolder
   {
      void RemoveHandlersFor(object obj);
   }
}
