namespace Frontend.Infrastructure.Notification
{
   using System;

   /// <summary>
   /// Publishes messages to the subscribers of their type.
   /// </summary>
   public interface IMessenger
   {
      void Publish<TMessage>(TMessage content);

      void SubscribeTo<TMessage>(Action<TMessage> receivedCallback);

      void UnsubscribeFrom<TMessage>(object eventHandlerTarget);
   }
}
