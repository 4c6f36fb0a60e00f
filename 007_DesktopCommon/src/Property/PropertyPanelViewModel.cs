/*
 * Concrete properties pane that shows a property view model chosen by the type of the currently
 * focused entity. On a focus change it maps SubArticle to Article. It clears the pane when nothing
 * has focus or when the type relates to IExternalItem, and it ignores File focus outside the Docs
 * perspective. In every other case it asks the base class for a view model from the first provider
 * that can handle the type. The shown Properties is swapped at once only when no view model
 * results; otherwise the swap waits for the new view model's OnSelectionHandled. In the Docs
 * perspective the pane cannot be closed.
 */
using System;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Desktop.Common.PaneTitles;
using Desktop.Common.Property.Providers;
using Desktop.Common.Perspective;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Languages;
using Integration.Concepts.Model;

namespace Desktop.Common.Property
{
    public class PropertyPanelViewModel : PropertyPanelViewModelBase
    {
        public PropertyPanelViewModel(Mediator scope, IPropertyPanelProviderRepository propertyPropertyPanelProviderRepository, IPerspectiveModule currentPerspective) : base(scope, propertyPropertyPanelProviderRepository, currentPerspective)
        {
            if (PerspectiveType == ModuleType.Docs)
            {
                CanClosePane = false;
            }
        }

        protected sealed override string PaneName => Language.GetLang("LANG_PROPERTIES");

        protected override void OnFocusChanged(Type focusedEntityType)
        {
            // A hidden pane ignores focus changes, because OnIsVisibleChanged replays the current
            // focus when the pane becomes visible again.
            if (!IsPaneVisible) return;

            if (focusedEntityType == null)
            {
                LogicalSelection = null;
                UpdatePanelToMatchLogicalSelection();
                return;
            }

            // Returning here leaves both the logical selection and the shown view model untouched,
            // so File focus outside Docs keeps whatever was displayed before.
            if (focusedEntityType == typeof(File) && PerspectiveType != ModuleType.Docs)
            {
                return;
            }
            if (focusedEntityType == typeof (SubArticle))
            {
                focusedEntityType = typeof (Article);
            }
            // Equal, implementing or assignable types all count, and for each the pane is emptied
            // instead of building a view model.
            if (focusedEntityType == typeof(IExternalItem) ||
                focusedEntityType.IsSubclassOf(typeof(IExternalItem)) ||
                focusedEntityType.IsAssignableFrom(typeof(IExternalItem)) ||
                focusedEntityType.GetInterfaces().Contains(typeof(IExternalItem)))
            {
                LogicalSelection = null;
                UpdatePanelToMatchLogicalSelection();
                return;
            }

            CurrentlyDisplayedType = focusedEntityType;
            // Properties is not switched here for a new view model; the swap happens when it raises
            // OnSelectionHandled.
            LogicalSelection = GetPropertiesViewModel();
            if (LogicalSelection == null)
            {
                UpdatePanelToMatchLogicalSelection();
            }
            Notify(() => Title);
        }

        protected override bool CanCreatePropertyPanelFor()
        {
            return PropertyPanelProviderRepository.ViewModelProviders.Any(provider => provider.CanProvideFor(CurrentlyDisplayedType));
        }

        protected override IDynamicPropertiesViewModel CreatePropertyViewModel()
        {
            // The base calls CanCreatePropertyPanelFor first with the same predicate, so First
            // finds a provider here.
            return PropertyPanelProviderRepository.ViewModelProviders.First(provider => provider.CanProvideFor(CurrentlyDisplayedType)).CreateViewModelForType(CurrentlyDisplayedType, View);
        }
    }
}
