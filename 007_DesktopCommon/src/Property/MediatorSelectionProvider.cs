/*
 * Relays one entity type's selection, delete and edit notifications from the mediator to weak
 * events the property pane listens to, and reads the current selection from the mediator. Nothing
 * is relayed until Initialize runs, which Ninject does for IInitializable after activation;
 * Teardown asks the mediator to drop the handlers registered for this instance.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using JetBrains.Annotations;
using Ninject;

namespace Desktop.Common.Property
{
    [PublicAPI]
    public class MediatorSelectionProvider<TEntity> : IPropertyPaneSelectionProvider<TEntity>, IInitializable
        where TEntity : class
    {
        public MediatorSelectionProvider(Mediator scope)
        {
            Scope = scope;
            // Events are created up front so listeners can attach before Initialize; the relay
            // lambdas read these properties at fire time, so a replaced event receives later
            // notifications.
            BeforeSelectionChange = new WeakEvent<IList<TEntity>, OperationInfo>();
            AfterSelectionChanged = new WeakEvent<IList<TEntity>>();
            BeforeDelete = new WeakEvent<IList<TEntity>, OperationInfo>();
            BeforeEdit = new WeakEvent<IEnumerable<TEntity>, OperationInfo>();
            AfterEdit = new WeakEvent<IEnumerable<TEntity>>();
        }

        public WeakEvent<IEnumerable<TEntity>, OperationInfo> BeforeEdit { get; set; }
        public WeakEvent<IEnumerable<TEntity>> AfterEdit { get; set; }
        public WeakEvent<IList<TEntity>, OperationInfo> BeforeDelete { get; set; }
        public WeakEvent<IList<TEntity>, OperationInfo> BeforeSelectionChange { get; set; }
        public WeakEvent<IList<TEntity>> AfterSelectionChanged { get; set; }

        protected Mediator Scope { get; }
        public virtual IEnumerable<TEntity> GetSelection() => Scope.For<TEntity>().Selection.Get();

        public void Initialize()
        {
            SubscribeToEvents();
        }
        public void Teardown()
        {
            UnsubscribeFromEvents();
        }

        /// <summary>
        /// Overrides must call the base to keep these relays; each call adds another set of
        /// handlers, so calling Initialize twice would fire every event twice.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            Scope.For<TEntity>().Selection.Changed.Before += (list, oi) =>
            {
                BeforeSelectionChange.Fire(list, oi);
            };
            Scope.For<TEntity>().Selection.Changed.After +=
                list =>
                {
                    AfterSelectionChanged.Fire(list);
                };

            Scope.For<TEntity>().Delete.Before += (list, oi) => BeforeDelete.Fire(list, oi);
            Scope.For<TEntity>().Edit.Before += (list, oi) => BeforeEdit.Fire(list, oi);
            Scope.For<TEntity>().Edit.After += list => AfterEdit.Fire(list);
        }

        private void UnsubscribeFromEvents()
        {
            Scope.RemoveAllHandlersFor(this);
        }
    }
}
