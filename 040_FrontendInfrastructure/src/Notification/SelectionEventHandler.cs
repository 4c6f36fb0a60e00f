/*
 * Delivers selection changes of registered entity types to a pane's handlers, but only for the
 * entity type the pane currently shows. Changes for other types are marked pending and delivered
 * when focus later moves to that type. The class listens to the scope's focus changes and to each
 * registered type's Changed.After notification. For example, with handlers for A and B while A is
 * shown, a selection change in B only sets B pending. When the guards allow it, focusing B then
 * passes B's current selection to its handler, and refocusing A with nothing pending fires
 * FocusChangedWithNoSelectionChange(A).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Frontend.Infrastructure.Notification {

	public class SelectionEventHandler : ISupportDirectTargeting {
		readonly Type ownerPaneViewModelType;
		readonly IList<IRegisteredSelectionChange> handlers = new List<IRegisteredSelectionChange>();
		readonly IEnumerable<Type> owningEntityTypes;
		readonly Mediator scope;

		Type previousGlobalFocusType;
		Type currentlyDisplayedType;

		public WeakEvent<Type> FocusChangedWithNoSelectionChange { get; set; }  = new WeakEvent<Type>();

		/// <summary>
		/// Both remembered types start as the currently focused entity type, so a first focus
		/// change to that same type is ignored.
		/// </summary>
		public SelectionEventHandler(Mediator scope, Type ownerPaneViewModelType, IEnumerable<Type> owningEntityTypes) {
			this.scope = scope;
			this.scope.Focus.Changed += OnFocusChanged;
			this.currentlyDisplayedType = scope.Focus.GetFocusedEntityType();
			this.ownerPaneViewModelType = ownerPaneViewModelType;
			this.previousGlobalFocusType = scope.Focus.GetFocusedEntityType();
			this.owningEntityTypes = owningEntityTypes;
		}

		public Type GetOwnerType() => ownerPaneViewModelType;

		[DebuggerStepThrough]
		public void Add<T>(Action<IList<T>> selectionHandler) where T : class {
			// Wraps the typed handler so it can be stored alongside handlers of other types; each
			// element is cast back to T, and an element of another type throws
			// InvalidCastException.
			Action<IList<object>> h = t => {
				var selected = t.Select(o => (T) o).ToList();
				selectionHandler(selected);
			};
			handlers.Add(new RegisteredSelectionChange<T>(h));

			scope.For<T>().Selection.Changed.After += OnSelectionChanged<T>;
		}

		/// <summary>
		/// Removes this object's handlers from T's entity holder and from the scope; the local
		/// handler list is kept.
		/// </summary>
		public void RemoveAllHandlersFor<T>() where T : class {
			handlers.ForEach(action => {
				scope.For<T>().RemoveHandlersFor(this);
			});
			scope.RemoveAllHandlersFor(this);
		}

		IRegisteredSelectionChange GetHandlerForType<T>() =>
			GetHandlerForType(typeof(T));

		/// <summary>
		/// First throws InvalidOperationException when no handler is registered for the type. Both
		/// callers reach it only after a handler for that type exists. If a type was added twice,
		/// the first registration is used.
		/// </summary>
		IRegisteredSelectionChange GetHandlerForType(Type focusedType) =>
			handlers.First(h => h.ForType == focusedType);

		bool IsThisSelectionChangeOfCurrentlyFocusedEntityType<T>() =>
			currentlyDisplayedType == typeof(T);

		bool NoHandlersOfCorrectType(Type focusedType) =>
			handlers.All(h => h.ForType != focusedType);

		void OnFocusChanged(FocusChangedEventArgs globalFocus) {
			bool isFocusForOwnerView = owningEntityTypes.Contains(globalFocus.EntityType);
			bool isOwnerViewAlreadyFocused = owningEntityTypes.Any(type => handlers.Any(handler => handler.ForType == type ));
			bool focusChangedOnEntityOfTheSameType = globalFocus.EntityType == previousGlobalFocusType;
			bool allFocusActionsOver = globalFocus.EntityType == null;
			bool noHandlerOfCorrectType = NoHandlersOfCorrectType(globalFocus.EntityType);
			bool selectionsPaneBeingFocused = ownerPaneViewModelType == scope.Focus.GetFocusedPaneViewModelType();

			// This is updated before the early returns, so an ignored focus change still counts as
			// the previous focus.
			previousGlobalFocusType = globalFocus.EntityType;

			if(allFocusActionsOver || noHandlerOfCorrectType) {
				return;
			}
			// Returns when focus is on one of the owner's entity types but no handler is
			// registered for any of them.
			if(isFocusForOwnerView && !isOwnerViewAlreadyFocused) {
				return;
			}
			if(focusChangedOnEntityOfTheSameType) {
				return;
			}
			if(selectionsPaneBeingFocused) {
				return;
			}

			currentlyDisplayedType = globalFocus.EntityType;

			var entityHolder = scope.For(globalFocus.EntityType);
			if(entityHolder != null) {
				// In scope with an entity of the correct type
				var handleInfo = GetHandlerForType(globalFocus.EntityType);

				// A pending change is delivered as a fresh snapshot of the whole selection, not
				// the list from the original event.
				if(handleInfo.HasPendingSelectionChange) {
					handleInfo.Handler(entityHolder.Selection.Get().AsList());
					handleInfo.HasPendingSelectionChange = false;
				} else {
					FocusChangedWithNoSelectionChange.Fire(globalFocus.EntityType);
				}
			}
		}

		void OnSelectionChanged<T>(IList<T> list) {
			IRegisteredSelectionChange handleInfo = GetHandlerForType<T>();

			bool isFocusForOwnerView = owningEntityTypes.Any(type => handlers.Any(h => h.ForType == type ));
			bool selectionsPaneBeingFocused = ownerPaneViewModelType == scope.Focus.GetFocusedPaneViewModelType();
			bool ownerPaneAlreadyFocused = selectionsPaneBeingFocused && isFocusForOwnerView;

			// Delivery is deferred when T is not the displayed type, or when the owner pane is
			// focused and a handler exists for one of its entity types.
			if(!IsThisSelectionChangeOfCurrentlyFocusedEntityType<T>() || ownerPaneAlreadyFocused) {
				handleInfo.HasPendingSelectionChange = true;
				return;
			}

			// All selections of type T should be delivered to the handler
			handleInfo.Handler(list.Cast<object>().ToList());
			handleInfo.HasPendingSelectionChange = false;
		}
	}
}
