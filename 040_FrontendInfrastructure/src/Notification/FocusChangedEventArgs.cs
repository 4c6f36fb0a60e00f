/*
 * Event data naming the entity type and the pane view-model type that now have focus. Only this
 * assembly can create one.
 */
namespace Frontend.Infrastructure.Notification {
    using System;

    public sealed class FocusChangedEventArgs : EventArgs {
        internal FocusChangedEventArgs(Type entityType, Type viewModelType) {
            this.EntityType = entityType;
            this.ViewModelType = viewModelType;
        }

        public Type EntityType { get; }

        public Type ViewModelType { get; }
    }
}
