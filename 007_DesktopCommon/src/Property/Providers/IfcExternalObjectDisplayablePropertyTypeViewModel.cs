/*
 * Shows the properties of the first selected T, loaded through one
 * IIfcExternalObjectDisplayablePropertiesProvider. Update builds a fetch action and a UI action
 * with Bind and hands both to asyncHelper.Async. The fetch loads the item, reads the group
 * collection and builds element groups. The UI action then builds a PropertyControlViewModel from
 * them and raises notifications. Saving goes through the scope's edit command for T, and a refused
 * edit cancels the save.
 */
using Desktop.Common.MainViews;
using Desktop.Common.Property.Model;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Property.Providers
{
    public class IfcExternalObjectDisplayablePropertyTypeViewModel<T> : PropertyTypeViewModel<T> where T : class
    {
        private readonly IAsyncHelper asyncHelper;
        private readonly IIfcExternalObjectDisplayablePropertiesProvider displayablePropertiesProvider;

        public IfcExternalObjectDisplayablePropertyTypeViewModel(Mediator scope, IAsyncHelper asyncHelper, IIfcExternalObjectDisplayablePropertiesProvider displayablePropertiesProvider,
            IPropertyPaneSelectionProvider<T> selectionChangeNotifier, Desktop.Common.MainViews.IPerspectiveModule currentModule)
            : base(scope, currentModule, selectionChangeNotifier)
        {
            this.asyncHelper = asyncHelper;
            this.displayablePropertiesProvider = displayablePropertiesProvider;
            // Fields are assigned before this call because Update uses them. Update is sealed so
            // that a subclass override cannot run from this base-constructed state.
            Update(Scope.For<T>().Selection.Get());
        }
        protected sealed override void Update(IList<T> originalSelection)
        {
            // Only the first selected item is shown; an empty selection sets PropertyVM to null.
            var selectedItem = originalSelection.FirstOrDefault();
            var fetchData = new Action(() => { });
            Action updateUI = () => { };
            if (selectedItem == null) updateUI = updateUI.Bind(
               () => PropertyVM = null);
            else
            {

                // fetchData assigns these captured locals and updateUI reads them, so updateUI
                // relies on the fetch having run first.
                IDisplayablePropertiesGroupCollection displayablePropertiesGroupCollection = null;
                IList<Infrastructure.DynGUI.IElementsGroup> elementsGroups = null;
                fetchData = fetchData.Bind(
                    () =>
                    {
                        asyncHelper.SetAdornerText(Language.GetLang("LANG_FETCHING_PROPERTIES"));
                        displayablePropertiesProvider.Load(selectedItem);
                        displayablePropertiesGroupCollection = displayablePropertiesProvider.GetDisplayablePropertiesGroupCollection();
                        asyncHelper.SetAdornerText(Language.GetLang("LANG_UPDATING_USER_INTERFACE"));
                        elementsGroups = new ElementGroupBuilder().GetGroups(displayablePropertiesGroupCollection.Groups);
                    });
                updateUI = updateUI.Bind(
                    () =>
                    {
                        PropertyVM = new PropertyControlViewModel(false)
                        {
                            ElementsGroups = elementsGroups,
                            Definitions = displayablePropertiesGroupCollection.Definitions
                        };
                        // A Saved handler is attached to each newly created
                        // PropertyControlViewModel.
                        PropertyVM.Saved += OnSaved;
                        PropertyVM.LoadItem(new List<IDisplayablePropertiesProvider> { displayablePropertiesProvider });
                    });
            }
            // Runs in both branches: it raises change notifications for PropertyVM and View,
            // focuses the view model if there is one, then signals that the selection was handled.
            updateUI = updateUI.Bind(
                    () =>
                    {
                        Notify(() => PropertyVM);
                        Notify(() => View);
                        PropertyVM?.SetFocus();
                        RaiseSelectionHandled();
                    });
            // The loading adorner is placed on the external item panel view. If that panel is not
            // shown, this lookup yields nothing and no adorner target is passed.
            var adornerTarget = CurrentModule.Views.GetIfShown(typeof(ExternalItemPropertyPanelViewModel))?.ViewModel?.View;
            asyncHelper.Async(adornerTarget, fetchData, updateUI);
        }
        /// <summary>
        /// Maps each saved item back to its IfcObject cast to T and passes the list to the edit
        /// command, whose callback runs the original save callback. Items that are not
        /// external-object providers throw InvalidCastException, and a false result from Execute
        /// sets Cancel.
        /// </summary>
        private void OnSaved(PropertyControlViewModelSaveEventArgs args)
        {
            if (args == null) throw new ArgumentNullException(nameof(args));
            if (!Scope.For<T>().Edit.Execute(args.Items.Cast<IIfcExternalObjectDisplayablePropertiesProvider>().Select(x => x.IfcObject).Cast<T>().ToList(), t => args.SaveCallback(args.Items)))
                args.Cancel = true;
        }
    }
}
