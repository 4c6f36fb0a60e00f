/*
 * Base for a property view model bound to the selection of entities of type T. It listens to a
 * selection provider. Before a change it may prompt to save pending edits and can cancel the
 * change. After a change it passes the new selection to the abstract Update, unless updates are
 * suspended. Resuming re-reads the scope's current selection of T, so changes skipped while
 * suspended are picked up. Subclasses call RaiseSelectionHandled once a selection has been
 * handled, which lets the hosting pane swap to this view model.
 */
using Frontend.Controls.WPF.Property;
using System.Collections.Generic;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Property
{
    public abstract class PropertyTypeViewModel<T> : ViewModelBase, IDynamicPropertiesViewModel, ICanSave where T : class
    {
        private bool suspendUpdate;
        private readonly IPropertyPaneSelectionProvider<T> selectionChangedNotifier;
        public event System.Action OnSelectionHandled;

        public PropertyControlViewModel PropertyVM { get; protected set; }
        public IView View => PropertyVM?.View;
        protected IPerspectiveModule CurrentModule { get; }
        protected Mediator Scope { get; }

        protected PropertyTypeViewModel(Mediator scope, IPerspectiveModule currentModule, IPropertyPaneSelectionProvider<T> selectionChangedNotifier)
        {
            CurrentModule = currentModule;
            Scope = scope;
            this.selectionChangedNotifier = selectionChangedNotifier;
            this.selectionChangedNotifier.BeforeSelectionChange += BeforeSelectionChanged;
            this.selectionChangedNotifier.AfterSelectionChanged += AfterSelectionChanged;
        }

        /// <summary>
        /// For a view model made with the scope alone (by reflection, without a module): the scope's
        /// own selection of T is followed.
        /// </summary>
        protected PropertyTypeViewModel(Mediator scope)
            : this(scope, null, FollowScope(scope))
        {
        }

        static IPropertyPaneSelectionProvider<T> FollowScope(Mediator scope)
        {
            var provider = new MediatorSelectionProvider<T>(scope);
            provider.Initialize();
            return provider;
        }

        public bool IsClosing()
        {
            PropertyVM?.AskToSave();
            // Pending changes get a save prompt, but closing is never refused.
            return true;
        }

        public void SuspendUpdate()
        {
            suspendUpdate = true;
        }

        public void ResumeUpdate()
        {
            suspendUpdate = false;
            // While suspended, AfterSelectionChanged events are dropped, so resuming reads the
            // current selection directly instead.
            Update(Scope.For<T>().Selection.Get());
        }

        public void OnClose()
        {
            // Detaches from the scope, the selection provider and the module's views.
            // CurrentModule is null for view models made with the scope-only constructor, hence
            // the null check.
            Scope.RemoveAllHandlersFor(this);
            selectionChangedNotifier.Teardown();
            CurrentModule?.Views.RemoveHandlersFor(this);
        }

        void AfterSelectionChanged(IList<T> originalSelection)
        {
            if (suspendUpdate) return;
            Update(originalSelection);
        }

        protected abstract void Update(IList<T> originalSelection);

        public void AskToSaveIfNecessary()
        {
            if (PropertyVM != null && PropertyVM.HasChanges)
            {
                PropertyVM.AskToSave();
            }
        }

        protected void RaiseSelectionHandled()
        {
            OnSelectionHandled?.Invoke();
        }

        protected void BeforeSelectionChanged(IList<T> newSelection, OperationInfo info)
        {
            if (PropertyVM != null)
            {
                if (AskToSaveAndCancelSelected())
                {
                    // Cancel changes to the selection
                    info.Cancel = true;
                }
            }
        }

        bool AskToSaveAndCancelSelected()
        {
            // When another entity type has focus, the plain save prompt is used and the selection
            // change always goes ahead. The prompt whose Cancel answer blocks the change is
            // offered only when T itself is the focused type.
            if (!IsCurrentFocusOfThisType())
            {
                PropertyVM.AskToSave();
                return false;
            }
            return PropertyVM.AskToSaveOrCancel() == AskResult.Cancel;
        }

        bool IsCurrentFocusOfThisType()
        {
            return Scope.Focus.GetFocusedEntityType() == typeof(T);
        }
    }
}
