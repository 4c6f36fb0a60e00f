/*
 * Keeps one cached selection-and-notification context per item type for a named mediator, stored
 * in a concurrent dictionary so that For<T>() and For(Type) return the same instance for a type
 * whichever is called first. The static ViewModelMappings table links view-model types to entity
 * types and is searched in both directions. ForAll() returns a holder whose selection spans every
 * context present at the moment it is used. Clear() fires ContextsClearing, empties the cache and
 * then fires ContextsCleared, and RemoveAllHandlersFor detaches a view model from every context
 * and from the focus handler.
 */
namespace Frontend.Infrastructure.Notification
{
   using System;
   using System.Collections.Concurrent;
   using System.Collections.Generic;
   using System.Diagnostics;
   using System.Linq;

   using global::Infrastructure.Extensions;
   using global::Infrastructure.Notification;

   [DebuggerDisplay("Mediator: {Name}")]
   public sealed class Mediator
   {
      private readonly ConcurrentDictionary<Type, ISelectionHolder> contexts = new ConcurrentDictionary<Type, ISelectionHolder>();
      private readonly Lazy<FocusHandler> focus;

      public Mediator(string name)
      {
         this.Name = name;
         this.focus = new Lazy<FocusHandler>(() => new FocusHandler(this));
         ContextsClearing = new WeakEvent();
         ContextsCleared = new WeakEvent();
      }

      public static Dictionary<Type, Type> ViewModelMappings { get; set; }

      public FocusHandler Focus => this.focus.Value;

      public WeakEvent ContextsClearing { get; set; }

      public WeakEvent ContextsCleared { get; set; }

      internal string Name { get; }

      public static bool ContainsViewModelType(Type viewModelType)
      {
         // A linear scan over the pairs, which gives the same answer as a key lookup on the
         // dictionary.
         return ViewModelMappings.Any(pair => pair.Key == viewModelType);
      }

      public static Type GetEntityType(Type viewModelType)
      {
         viewModelType.ThrowIfNull(nameof(viewModelType));
         // Returns null when the view-model type has no mapping.
         return ViewModelMappings
             .Where(x => x.Key == viewModelType)
             .Select(x => x.Value)
             .FirstOrDefault();
      }

      public static Type GetPaneViewModelType(Type itemType)
      {
         itemType.ThrowIfNull(nameof(itemType));
         // A reverse lookup by value: if several view models map to the same entity type, the
         // first one in enumeration order wins. It returns null when nothing matches or when
         // ViewModelMappings is null.
         return ViewModelMappings?
             .Where(x => x.Value == itemType)
             .Select(x => x.Key)
             .FirstOrDefault();
      }

      [DebuggerStepThrough]
      public MediatorContext<T> For<T>() 
         where T : class
      {
         // The cast holds because the entry for typeof(T) is always a MediatorContext<T>, whether
         // this method created it or For(Type) created it through reflection.
         return (MediatorContext<T>)this.contexts.GetOrAdd(typeof(T), t => new MediatorContext<T>(this));
      }

      public ISelectionHolder For(Type type) 
      {
         type.ThrowIfNull(nameof(type));
         // Used when the item type is only known at run time; it shares the same cache as
         // For<T>().
         return this.contexts.GetOrAdd(type, t => CreateMediatorContextFor(t));
      }

      public ISelectionHolder ForAll()
      {
         // A new holder is made on each call, but it reads the owner's contexts live, so contexts
         // added later are included.
         return new AllSelectionHolder(this);
      }

      public void RemoveAllHandlersFor(object viewModel)
      {
         if (viewModel == null)
            return;

         if (this.contexts != null)
         {
            foreach (var context in this.contexts.Values)
            {
               context.RemoveHandlersFor(viewModel);
            }
         }

         this.Focus.RemoveHandlersFor(viewModel);
      }

      public void Clear()
      {
         // Firing before the cache is emptied lets subscribers still reach the existing contexts.
         ContextsClearing.Fire();
         if (this.contexts != null)
            this.contexts.Clear();
         ContextsCleared.Fire();

         // Checking IsValueCreated avoids building a FocusHandler just to reset it.
         if (this.focus.IsValueCreated)
            this.focus.Value.Reset();
      }

      public override string ToString()
      {
         return $"{this.Name} - {base.ToString()}";
      }

      private ISelectionHolder CreateMediatorContextFor(Type type)
      {
         // The MediatorContext constructor is internal, which reflection treats as NonPublic, so
         // these binding flags are needed to find it. First() picks the single such constructor.
         var constructor = typeof(MediatorContext<>).MakeGenericType(type).GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).First();
         return (ISelectionHolder)constructor.Invoke(new object[] { this });
      }

      private sealed class AllSelectionHandler : ISelection
      {
         private readonly Mediator owner;

         public AllSelectionHandler(Mediator owner)
         {
            this.owner = owner;
         }

         public bool CanClear()
         {
            foreach (var context in this.owner.contexts.Values)
            {
               if (context.Selection.CanClear() == false)
                  return false;
            }

            return true;
         }

         /// <summary>
         /// All or nothing up front: clearing starts only if every context reports CanClear. After
         /// that, each context is cleared even if an earlier one fails, and one failure makes the
         /// result false.
         /// </summary>
         public bool Clear()
         {
            var result = false;
            if (CanClear())
            {
               result = true;
               foreach (var context in this.owner.contexts.Values)
               {
                  if (context.Selection.Clear() == false)
                     result = false;
               }
            }

            return result;
         }

         /// <summary>
         /// Selections are concatenated in the dictionary's enumeration order, which has no defined
         /// ordering between types.
         /// </summary>
         public System.Collections.ObjectModel.ReadOnlyCollection<object> Get()
         {
            var result = new List<object>();
            foreach (var context in this.owner.contexts.Values)
            {
               result.AddRange(context.Selection.Get());
            }

            return result.AsReadOnly();
         }

         public bool Any()
         {
            return Get().Any();
         }
      }

      private sealed class AllSelectionHolder : ISelectionHolder, IHandlerHolder
      {
         private readonly Mediator owner;

         internal AllSelectionHolder(Mediator owner)
         {
            this.owner = owner;
         }

         /// <summary>
         /// Builds a fresh handler on each access. It holds no state of its own beyond the owner.
         /// </summary>
         public ISelection Selection => new AllSelectionHandler(this.owner);

         public void RemoveHandlersFor(object obj)
         {
            this.owner.RemoveAllHandlersFor(obj);
         }
      }
   }
}
