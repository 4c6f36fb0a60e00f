/*
 * Provides publish/subscribe messaging keyed by message type, with one lazily created global
 * instance plus separately created named ones. Subscribers are stored per type as lists of
 * WeakDelegate, and each list is locked on itself. Publish copies the list under the lock and
 * invokes the handlers outside it, so a handler can subscribe or unsubscribe during delivery. Any
 * handler whose IsAlive is false is skipped and then removed afterwards.
 */
namespace Frontend.Infrastructure.Notification
{
   using System;
   using System.Collections.Concurrent;
   using System.Collections.Generic;
   using System.Diagnostics;
   using System.Linq;

   using global::Infrastructure.Execution;
   using global::Infrastructure.Extensions;

   public static class Messenger
   {
      /// <summary>
      /// Lazy&lt;T&gt; is thread-safe by default, so only one global instance is ever created.
      /// </summary>
      private static readonly Lazy<IMessenger> LazyInstance = new Lazy<IMessenger>(() => Create("Global"));

      public static IMessenger GlobalMessenger => LazyInstance.Value;

      public static IMessenger Create(string owner)
      {
         return new MessengerImpl(owner);
      }

      [DebuggerDisplay("Messenger [Owner = {owner}]")]
      private sealed class MessengerImpl : IMessenger
      {
         private readonly string owner;

         private readonly ConcurrentDictionary<Type, List<WeakDelegate>> subscribers =
            new ConcurrentDictionary<Type, List<WeakDelegate>>();

         public MessengerImpl(string owner)
         {
            this.owner = owner;
         }

         public void Publish<TMessage>(TMessage content)
         {
            // Lookup uses the compile-time TMessage and not content.GetType(). A derived message
            // published as its base type reaches only the subscribers of the base type.
            var type = typeof(TMessage);

            if (this.subscribers.TryGetValue(type, out List<WeakDelegate> handlers))
            {
               List<WeakDelegate> handlersCopy;
               // Delivery works on this snapshot, so handlers added during delivery do not receive
               // the current message.
               lock (handlers)
                  handlersCopy = handlers.CopyList();

               var forRemoval = new List<WeakDelegate>();

               foreach (var handler in handlersCopy)
               {
                  if (handler.IsAlive)
                     handler.DynamicInvoke(content);
                  else // Mark the sunscriber for removal from the Notification-collection, since the subscriber cannot act on past Notification-messages.
                     forRemoval.Add(handler);
               }

               // remove all handlers with dead targets
               if (forRemoval.Any())
               {
                  // This should never happen, since all weak delegates are 'global' or from viewmodels,
                  // that never disappear in our applications execution
                  if (Debugger.IsAttached)
                     Debugger.Break();

                  // The removal runs under the lock because other threads may be adding to the
                  // same list.
                  lock (handlers)
                     handlers.RemoveAll(x => forRemoval.Contains(x));
               }
            }
         }

         public void SubscribeTo<TMessage>(Action<TMessage> receivedCallback)
         {
            var type = typeof(TMessage);
            // Each type gets its list once, and the list stays in the dictionary even after it
            // becomes empty.
            var handlers = this.subscribers.GetOrAdd(type, x => new List<WeakDelegate>());

            lock (handlers)
               handlers.Add(new WeakDelegate(receivedCallback));

            GC.KeepAlive(receivedCallback);
         }

         public void UnsubscribeFrom<TMessage>(object eventHandlerTarget)
         {
            var type = typeof(TMessage);
            if (this.subscribers.TryGetValue(type, out List<WeakDelegate> handlers))
            {
               lock (handlers)
               {
                  // Removes every handler of this message type whose target is the given object.
                  // Other message types are not affected.
                  handlers.RemoveAll(x => x.Target == eventHandlerTarget);
               }
            }
         }
      }
   }
}
