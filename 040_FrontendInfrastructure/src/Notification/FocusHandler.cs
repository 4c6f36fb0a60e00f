/*
 * Tracks which pane view-model type and entity type have focus. It keeps a bounded stack of
 * (viewModel, entity) pairs, and the top of the stack is the current focus. Each Set overload
 * first checks for no change, then pushes a new pair, then fires Changed through a weak event with
 * the values read back from the top. Callers that give only one type get the other from Mediator.
 * Reset clears the history and reports null focus. FindFocused* searches the history with a
 * caller-supplied matcher.
 */
namespace Frontend.Infrastructure.Notification {
    using System;
    using System.Diagnostics;
    using global::Infrastructure;
    using global::Infrastructure.Notification;

    [DebuggerDisplay("FocusHandler: {name}")]
    public sealed class FocusHandler : IHandlerHolder {
        private const int HistorySize = 100;
        /// <summary>
        /// At most HistorySize (100) pairs are kept. Item1 is the pane view-model type and Item2 is
        /// the entity type.
        /// </summary>
        private readonly BoundedStack<Tuple<Type, Type>> focusHistory = new BoundedStack<Tuple<Type, Type>>(HistorySize);
        private readonly string name;

        public WeakEvent<FocusChangedEventArgs> Changed { get; set; } = new WeakEvent<FocusChangedEventArgs>();

        internal FocusHandler(Mediator owner) {
            this.name = owner.Name;
        }

        public void Set<TViewModel>() where TViewModel : class {
            this.Set(typeof(TViewModel));
        }

        public void Set<TViewModel, TItem>() where TViewModel : class where TItem : class {
            this.Set(typeof(TViewModel), typeof(TItem));
        }

        public void Set(Type focusedPaneViewModelType) {
            // This compares only the view-model type. If the pane is unchanged but Mediator would
            // map it to a different entity, nothing happens.
            if (focusedPaneViewModelType == this.GetFocusedPaneViewModelType()) {
                return;
            }

            var paneViewModelType = focusedPaneViewModelType;
            var entityType = Mediator.GetEntityType(focusedPaneViewModelType);

            this.PushFocusChange(paneViewModelType, entityType);
            // The event reports what is now on top of the stack, so it always matches what the
            // getters return.
            this.FireChangedEvent(this.GetFocusedPaneViewModelType(), this.GetFocusedEntityType());
        }

        public void Set(Type focusedPaneViewModelType, Type focusedEntityType) {
            // A null entity type is ignored here. The sender overload below has no such guard.
            if (focusedEntityType == null) {
                return;
            }

            if (this.GetFocusedEntityType() == focusedEntityType &&
                this.GetFocusedPaneViewModelType() == focusedPaneViewModelType) {
                return;
            }

            var paneViewModelType = focusedPaneViewModelType;
            var entityType = focusedEntityType;

            this.PushFocusChange(paneViewModelType, entityType);
            this.FireChangedEvent(this.GetFocusedPaneViewModelType(), this.GetFocusedEntityType());
        }

        public void Set(Type focusedEntityType, object sender) {
            // This compares only the entity type. The pane type is derived from it through
            // Mediator.GetPaneViewModelType.
            if (this.GetFocusedEntityType() == focusedEntityType) {
                return;
            }

            var entityType = focusedEntityType;
            var paneViewModelType = Mediator.GetPaneViewModelType(entityType);

            this.PushFocusChange(paneViewModelType, entityType);
            // The sender is passed on to WeakEvent.Fire together with the args.
            this.FireChangedEvent(this.GetFocusedPaneViewModelType(), this.GetFocusedEntityType(), sender);
        }

        public void Set(Type focusedPaneViewModelType, Type focusedEntityType, object sender) {
            if (this.GetFocusedEntityType() == focusedEntityType &&
                this.GetFocusedPaneViewModelType() == focusedPaneViewModelType) {
                return;
            }

            var paneViewModelType = focusedPaneViewModelType;
            var entityType = focusedEntityType;

            this.PushFocusChange(paneViewModelType, entityType);
            this.FireChangedEvent(this.GetFocusedPaneViewModelType(), this.GetFocusedEntityType(), sender);
        }

        public delegate bool FindFocusChange(Type viewModelType, Type entityType);

        public void Reset() {
            this.focusHistory.Clear();
            // Listeners get null for both types after a reset.
            this.FireChangedEvent(null, null);
        }

        public Type GetFocusedPaneViewModelType() {
            // TryPeek reads the newest pair. An empty history gives null.
            if (this.focusHistory.TryPeek(out Tuple<Type, Type> change)) {
                return change?.Item1;
            }

            return null;
        }

        public Type GetFocusedEntityType() {
            if (this.focusHistory.TryPeek(out Tuple<Type, Type> change)) {
                return change?.Item2;
            }

            return null;
        }

        public Type FindFocusedPaneViewModelType(FindFocusChange matcher) {
            return this.FindInHistory(matcher)?.Item1;
        }

        public Type FindFocusedEntityType(FindFocusChange matcher) {
            return this.FindInHistory(matcher)?.Item2;
        }

        public void RemoveHandlersFor(object obj) {
            this.Changed.RemoveHandlerFor(obj);
        }

        private void FireChangedEvent(Type viewModelType, Type entityType) {
            this.Changed.Fire(new FocusChangedEventArgs(entityType, viewModelType));
        }

        private void FireChangedEvent(Type viewModelType, Type entityType, object sender) {
            this.Changed.Fire(new FocusChangedEventArgs(entityType, viewModelType), sender);
        }

        private void PushFocusChange(Type viewModelType, Type entityType) {
            var change = new Tuple<Type, Type>(viewModelType, entityType);
            if (this.focusHistory.TryPeek(out Tuple<Type, Type> firstChange)) {
                // Tuple.Equals compares both items, so a pair equal to the current top is never
                // pushed twice in a row.
                if (Equals(firstChange, change)) {
                    return;
                }
            }

            this.focusHistory.Push(change);
        }

        private Tuple<Type, Type> FindInHistory(FindFocusChange matcher) {
            // Returns the first pair in the stack's enumeration order that the matcher accepts, or
            // null when none does, which makes the FindFocused* methods return null.
            foreach (var pair in this.focusHistory) {
                if (matcher(pair.Item1, pair.Item2)) {
                    return pair;
                }
            }
            return null;
        }

        /// <summary>
        /// With Conditional, calls to this method are removed from builds that do not define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private void PrintTraceFocusChangedLine(Type entityType, Type viewModelType) {
        }
    }
}
