/*
 * Base for a properties pane that keeps two view models. LogicalSelection is the one most recently
 * built for the focused type, and Properties is the one the view shows. Each new view model built
 * by GetPropertiesViewModel subscribes UpdatePanelToMatchLogicalSelection to its
 * OnSelectionHandled event. Properties is replaced only when that event fires or a subclass calls
 * the method directly, and the old view model is first offered a save and then closed. Focus
 * changes from the mediator scope reach the abstract OnFocusChanged, and visibility changes
 * suspend or resume updates of the shown view model.
 */
using System;
using Desktop.Common.Panes;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Property.Providers;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;

namespace Desktop.Common.Property
{
    public abstract class PropertyPanelViewModelBase : BasePaneViewModel<PropertiesView>
    {
        IDynamicPropertiesViewModel logicalSelection;

        public IDynamicPropertiesViewModel Properties { get; private set; }
        public virtual string StatusMessage { get; set; }

        protected Type CurrentlyDisplayedType { get; set; }
        protected ModuleType PerspectiveType { get; }
        protected IPropertyPanelProviderRepository PropertyPanelProviderRepository { get; }
        protected IDynamicPropertiesViewModel LogicalSelection
        {
            get
            {
                return logicalSelection;
            }
            set
            {
                // The previous selection is closed and unsubscribed before it is replaced, so a
                // view model that was built but never shown can no longer trigger a swap.
                if (logicalSelection != null)
                {
                    logicalSelection.OnClose();
                    logicalSelection.OnSelectionHandled -= UpdatePanelToMatchLogicalSelection;
                }

                logicalSelection = value;
            }
        }

        protected PropertyPanelViewModelBase(Mediator scope, IPropertyPanelProviderRepository propertyPropertyPanelProviderRepository, IPerspectiveModule currentPerspective) : base(new PropertiesView(), scope, currentPerspective)
        {
            PerspectiveType = currentPerspective.ModuleType;
            PropertyPanelProviderRepository = propertyPropertyPanelProviderRepository;
            // This subscription is how the pane hears of every focus change. OnClosed calls
            // Scope.RemoveAllHandlersFor on this pane.
            Scope.Focus.Changed += OnFocusChanged;
        }

        public override void OnIsVisibleChanged()
        {
            if (IsPaneVisible)
            {
                var focus = Scope.Focus;
                Properties?.ResumeUpdate();
                OnFocusChanged(focus.GetFocusedEntityType());
            }
            else
            {
                Properties?.SuspendUpdate();
            }
        }

        public override bool CanClose()
        {
            // Closing is allowed when nothing is shown; otherwise the shown view model decides.
            // For PropertyTypeViewModel that means a save prompt and then always true.
            return Properties == null || Properties.IsClosing();
        }

        protected abstract bool CanCreatePropertyPanelFor();
        protected abstract IDynamicPropertiesViewModel CreatePropertyViewModel();

        protected override void OnClosed()
        {
            base.OnClosed();
            Properties?.OnClose();
            Scope.RemoveAllHandlersFor(this);
        }

        protected override void Focused()
        {
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Clearing the type before replaying the current focus makes the pane rebuild its view
            // model for that focus when it is shown.
            CurrentlyDisplayedType = null;
            OnFocusChanged(Scope.Focus.GetFocusedEntityType());
        }

        protected abstract void OnFocusChanged(Type focusedEntityType);

        protected IDynamicPropertiesViewModel GetPropertiesViewModel()
        {
            if (!CanCreatePropertyPanelFor())
                return null;

            var propertiesViewModel = CreatePropertyViewModel();
            propertiesViewModel.OnSelectionHandled += UpdatePanelToMatchLogicalSelection;
            return propertiesViewModel;
        }

        protected void UpdatePanelToMatchLogicalSelection()
        {
            // When the logical selection is already the shown one, nothing is closed; Properties
            // is only reassigned and a change notification is raised.
            if (Properties != null && !ReferenceEquals(Properties, LogicalSelection))
            {
                (Properties as ICanSave)?.AskToSaveIfNecessary();
                Properties.OnClose();
                Properties.OnSelectionHandled -= UpdatePanelToMatchLogicalSelection;
            }

            Properties = LogicalSelection;
            Notify(() => Properties);
        }

        void OnFocusChanged(FocusChangedEventArgs e)
        {
            OnFocusChanged(e.EntityType);
        }
    }
}
