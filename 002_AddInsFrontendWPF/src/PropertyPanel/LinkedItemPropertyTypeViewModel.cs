/*
 * Shows a property panel for the linked elements of the host's external selection and passes the
 * panel's save and add requests to the saver. Load subscribes to the selection's Before and After
 * change events and builds the panel at once. OnClose, also reached through Unload, unsubscribes
 * and clears the loaded flag, so Load can run again later. Before a selection change, pending
 * edits are offered for saving. After it, Update rebuilds the panel unless SuspendUpdate is in
 * force, and ResumeUpdate rebuilds from the current selection. The linkedItems list is shared
 * between Update and the save handlers, so saves always go to the items of the latest Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace AddIns.Frontend.WPF.PropertyPanel
{
    /// <summary>
    /// The property pane's content for linked elements: the properties of the first selected
    /// element's database item, as the provider for its kind of item builds them (with that
    /// provider's buttons), shown in a property control. Saving and adding go to the host's saver
    /// with every selected linked item; the content follows the external selection.
    /// </summary>
    public class LinkedItemPropertyTypeViewModel : ViewModelBase, IDynamicPropertiesViewModel, IViewModelFirstViewModelBase
    {
        private readonly Mediator scope;
        private readonly ILinkedItemDisplayablePropertiesProviders providers;
        private readonly ILinkedItemDisplayablePropertySaver saver;
        private readonly IDynElementGroupBuilder groupBuilder;
        /// <summary>
        /// Set by SuspendUpdate. While it is true, finished selection changes do not rebuild the
        /// panel, and ResumeUpdate clears it and catches up with one rebuild.
        /// </summary>
        private bool suspendUpdate;
        /// <summary>
        /// Keeps a second Load from subscribing the handlers twice; OnClose resets it.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Holds the linked items that the last Update saw, in selection order. It starts empty, so
        /// a save before the first Update gets an empty list.
        /// </summary>
        private IList<ILinkedItem<IExternalItem, IParametricItem>> linkedItems = new List<ILinkedItem<IExternalItem, IParametricItem>>();

        public event Action OnSelectionHandled;

        public LinkedItemPropertyTypeViewModel(Mediator scope, ILinkedItemDisplayablePropertiesProviders providers, ILinkedItemDisplayablePropertySaver saver, IDynElementGroupBuilder groupBuilder)
        {
            this.scope = scope;
            this.providers = providers;
            this.saver = saver;
            this.groupBuilder = groupBuilder;
        }

        public PropertyControlViewModel PropertyVM { get; private set; }

        /// <summary>
        /// This is null while no linked element is selected, because PropertyVM is then null.
        /// </summary>
        public IView View => PropertyVM?.View;

        public void Load()
        {
            if (loaded)
                return;
            loaded = true;
            scope.For<ExternalSelection>().Selection.Changed.Before += BeforeSelectionChanged;
            scope.For<ExternalSelection>().Selection.Changed.After += AfterSelectionChanged;
            // The panel is built from the selection already present at load time, not only on the
            // next change.
            Update(scope.For<ExternalSelection>().Selection.Get());
        }

        public void Unload()
        {
            OnClose();
        }

        public bool IsClosing()
        {
            // Pending edits are offered for saving, but closing is never refused, because the
            // answer is always true.
            PropertyVM?.AskToSave();
            return true;
        }

        public void SuspendUpdate()
        {
            suspendUpdate = true;
        }

        public void ResumeUpdate()
        {
            suspendUpdate = false;
            Update(scope.For<ExternalSelection>().Selection.Get());
        }

        public void OnClose()
        {
            loaded = false;
            scope.For<ExternalSelection>().Selection.Changed.Before -= BeforeSelectionChanged;
            scope.For<ExternalSelection>().Selection.Changed.After -= AfterSelectionChanged;
        }

        private void BeforeSelectionChanged(IList<ExternalSelection> newSelection, OperationInfo info)
        {
            // Pending edits are offered for saving before another element is shown.
            if (PropertyVM != null && PropertyVM.HasChanges)
                PropertyVM.AskToSave();
        }

        private void AfterSelectionChanged(IList<ExternalSelection> selection)
        {
            if (!suspendUpdate)
                Update(selection);
        }

        private void Update(IList<ExternalSelection> selection)
        {
            // Unlinked selected elements are dropped. For example, a selection of three elements
            // with two linked gives two items here, and the first of those two fills the panel.
            linkedItems = selection.Where(x => x.IsLinked).Select(x => x.Item).ToList();
            var first = linkedItems.FirstOrDefault();
            if (first == null)
            {
                PropertyVM = null;
            }
            else
            {
                // The provider is chosen by the first item and loaded with that item before its
                // groups and buttons are read.
                var provider = providers.Get(first);
                provider.Load(first);
                var groups = provider.GetDisplayablePropertiesGroupCollection();
                var propertyVM = new PropertyControlViewModel(false)
                {
                    ElementsGroups = groupBuilder.GetGroups(groups.Groups),
                    Definitions = groups.Definitions
                };
                foreach (var button in provider.Buttons.OfType<ToolbarButtonViewModel>())
                    propertyVM.Buttons.Add(button);
                // The panel's events hold their handlers weakly: methods of this view model, not closures.
                propertyVM.Saved += OnSaved;
                propertyVM.Added += OnAdded;
                // Reset goes to the saver's own handler, without the item list that saving and
                // adding receive.
                propertyVM.Reset += saver.OnReset;
                propertyVM.LoadItem(new List<IDisplayablePropertiesProvider> { provider });
                PropertyVM = propertyVM;
            }
            // Both names are raised because View is derived from PropertyVM.
            Notify(nameof(PropertyVM));
            Notify(nameof(View));
            // This is raised after every Update, including one that clears the panel.
            OnSelectionHandled?.Invoke();
        }

        private void OnSaved(PropertyControlViewModelSaveEventArgs args)
        {
            // Every linked item of the selection receives the save, not only the first item whose
            // properties are shown.
            saver.OnSaveRequested(linkedItems, args);
        }

        private void OnAdded(PropertyControlViewModelSaveEventArgs args)
        {
            saver.OnAdded(linkedItems, args);
        }
    }
}
