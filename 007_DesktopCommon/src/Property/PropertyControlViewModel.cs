/*
 * Edits the properties of one or more providers at once. Assigning Items runs LoadItem, which
 * builds one PropertyViewModel per definition over all items and fills the custom element groups,
 * so Definitions and ElementsGroups must be set before Items. Edits come back as messages on a
 * private messenger that is shared with those view models and groups; each message refreshes the
 * header and the enabled state of the save and reset commands. Save prepares the changed
 * properties, fires Added for new items and Saved for existing ones (either handler may cancel),
 * and then makes the saved values the new baseline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Property.Model;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.Property.Model;
using Languages;

namespace Desktop.Common.Property
{
    /// <summary>
    /// ViewModel for displaying and editing properties
    /// </summary>
    public class PropertyControlViewModel : ViewModelBase<PropertyControl>
    {
        #region Fields

        /// <summary>
        /// Null until Items or LoadItem assigns it; Header and the two image visibilities check for
        /// null, but the other getters and the commands expect it to be set.
        /// </summary>
        private IList<IDisplayablePropertiesProvider> items;
        private IList<IElementsGroup> groups;

        private readonly Frontend.WPF.Services.IMessageBoxService messageBoxService;

        /// <summary>
        /// The list instance never changes, because LoadItem clears and refills it; Properties
        /// therefore always exposes this same list.
        /// </summary>
        private readonly IList<PropertyViewModel> properties;
        private readonly IMessenger messenger;
        private readonly DisplayablePropertyProviderSaver saver;

        /// <summary>
        /// Guard against re-entry: while PropertyHasChangedHandler runs, any further
        /// PropertyHasChangedEvent it causes is ignored by OnReceivedHasChangedCallback.
        /// </summary>
        private bool handlingHasChangedEvent;

        #endregion

        #region WeakEvents

        /// <see cref="SaveButtonClicked"/>
        public WeakEvent SaveButtonClicked { get; set; } = new WeakEvent();
        
        /// <see cref="Saved"/>
        public WeakEvent<PropertyControlViewModelSaveEventArgs> Saved { get; set; } = new WeakEvent<PropertyControlViewModelSaveEventArgs>();
        
        /// <see cref="Added"/>
        public WeakEvent<PropertyControlViewModelSaveEventArgs> Added { get; set; } = new WeakEvent<PropertyControlViewModelSaveEventArgs>();

        /// <see cref="Reset"/>
        public WeakEvent Reset { get; set; } = new WeakEvent();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a new PropertyControlViewModel
        /// </summary>
        /// <param name="isMultiEdit">is multi-edit?</param>
        public PropertyControlViewModel(bool isMultiEdit)
            : base(new PropertyControl())
        {
            messageBoxService = new Frontend.WPF.Services.MessageBoxService();
            properties = new List<PropertyViewModel>();
            saver = new DisplayablePropertyProviderSaver();

            // Enabled only while HasChanges is true; SaveButtonClicked fires even when Save
            // returns false because a handler cancelled.
            SaveCommand = new DelegateCommand(
                arg =>
                {
                    this.Save();
                    this.SaveButtonClicked.Fire();
                },
                arg => this.HasChanges);

            // Restores the property values and custom groups without reloading the items, then
            // fires Reset.
            ResetCommand = new DelegateCommand(
                arg =>
                {
                    Reload();
                    this.Reset.Fire();
                },
                arg => CanReset());

            // A panel-private messenger, passed to each PropertyViewModel and custom group, so
            // their change and focus events reach only this instance; it must exist before
            // OnSubscribeToEvents below.
            messenger = Frontend.Infrastructure.Notification.Messenger.Create("Property panel messenger - internal");

            this.IsMultiEdit = isMultiEdit;

            this.Buttons = new System.Collections.ObjectModel.ObservableCollection<ToolbarButtonViewModel>();
            
            // OnSubscribeToEvents is sealed, so no derived override can run here while the derived
            // constructor has not yet run.
            OnSubscribeToEvents();
           
        }
        #endregion

        #region Properties

        /// <summary>
        /// The buttons to display on the screen
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ToolbarButtonViewModel> Buttons { get; }

        /// <summary>
        /// The elements groups to use
        /// </summary>
        public IList<IElementsGroup> ElementsGroups
        {
            get { return groups; }
            set
            {
                groups = value;
                Notify("ElementsGroups");
            }
        }

        /// <summary>
        /// The model items
        /// </summary>
        public IList<IDisplayablePropertiesProvider> Items
        {
            get { return this.items; }
            set
            {
                this.items = value;
                // Rebuilds every property view model, so edits not yet saved in the old ones are
                // dropped.
                LoadItem(this.items);
            }
        }

        /// <summary>
        /// All available properties
        /// </summary>
        public IEnumerable<PropertyViewModel> Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// Is multiple items selected?
        /// </summary>
        public bool IsMultiEdit { get; set; }

        /// <summary>
        /// The visibility of the image when the properties are read only.
        /// </summary>
        public Visibility ReadOnlyImageVisibility
        {
            // Visible as soon as at least one item is read-only and cannot be unlocked.
            get { return this.items != null && this.items.Any(x => x.IsReadOnly && !x.IsUnlockable) ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The visibility of the image when the properties are read only but unlockable.
        /// </summary>
        public Visibility UnlockImageVisibility
        {
            // Visible only when every item is read-only but unlockable; for example, two
            // unlockable items give Visible, while making one of them non-unlockable gives
            // Collapsed here and Visible for ReadOnlyImageVisibility.
            get { return this.items != null && this.items.All(x => x.IsReadOnly && x.IsUnlockable) ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The current header.
        /// </summary>
        public virtual string Header
        {
            get
            {
                if (this.items == null)
                    return string.Empty;

                // Zero items and two or more items both get the multi-item title, prefixed with
                // "[*] " once any property has changed.
                if (this.items.Count != 1)
                {
                    var title = Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");
                    return this.properties.Any(p => p.HasChanged) ? "[*] " + title : title;
                }

                var first = this.items.First();
                // A single new item always shows the new marker, never the changed marker.
                if (first.IsNew)
                    return "[" + Language.GetLang("LANG_NEW") + "]  " + first.Label;

                return this.properties.Any(p => p.HasChanged) ? "[*]  " + first.Label : first.Label;
            }
        }

        /// <summary>
        /// The current sub header or an empty string when no subheader exists.
        /// </summary>
        public virtual string SubHeader
        {
            // Empty unless exactly one item is loaded.
            get { return this.items.Count != 1 ? string.Empty : this.items.First().SubTitle; }
        }

        /// <summary>
        /// Is an icon visible?
        /// </summary>
        public bool IconVisible
        {
            get { return this.items.Any() && this.items.First().Icon != null; }
        }

        /// <summary>
        /// The icon
        /// </summary>
        public object Icon
        {
            get { return this.items.Any() ? this.items.First().Icon : null; }
        }

        /// <summary>
        /// The save command.
        /// </summary>
        public DelegateCommand SaveCommand { get; }

        /// <summary>
        /// The reset command.
        /// </summary>
        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// The language for the save/create/ok button.
        /// </summary>
        public string SaveButtonLabel
        {
            // A single new item among the selection switches the label to create, and cancel for
            // the undo button.
            get { return Language.GetLang(this.items.Any(i => i.IsNew) ? "LANG_CREATE" : "LANG_SAVE"); }
        }

        /// <summary>
        /// The language for the cancel/undo button.
        /// </summary>
        public string UndoButtonLabel
        {
            get { return Language.GetLang(this.items.Any(i => i.IsNew) ? "LANG_CANCEL" : "LANG_UNDO"); }
        }

        /// <summary>
        /// Any changes?
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return InternalHasChanges();
            }
        }

        /// <summary>
        /// Are we currently saving?
        /// </summary>
        public bool IsSaving { get; set; }

        /// <summary>
        /// The definitions.
        /// </summary>
        public IEnumerable<IDisplayablePropertyDefinition> Definitions { get; set; }

        #endregion

        #region Load

        /// <summary>
        /// Loads a new document.
        /// </summary>
        /// <param name="newItems">The items.</param>
        public virtual bool LoadItem(IList<IDisplayablePropertiesProvider> newItems)
        {
            this.items = newItems;
            this.Notify(() => Header);
            this.Notify(() => SubHeader);
            this.Notify(() => SaveButtonLabel);
            this.Notify(() => UndoButtonLabel);
            this.Notify(() => ReadOnlyImageVisibility);
            this.Notify(() => UnlockImageVisibility);
            this.Notify(() => IconVisible);
            this.Notify(() => Icon);

            this.properties.Clear();

            // Only the first provider that implements IRequiresSaveCallback gets the callback,
            // which lets it run this panel's full Save.
            if (newItems.FirstOrDefault(i => i is IRequiresSaveCallback) is IRequiresSaveCallback provider)
            {
                provider.SaveCallback = () => this.Save();
            }

            // Without definitions no properties are built, and only the custom element groups show
            // content.
            if (Definitions != null)
            {
                foreach (var definition in this.Definitions)
                {
                    // Each view model receives the whole item list, so in multi-edit one row edits
                    // that definition across every selected item.
                    var viewModel = new PropertyViewModel(items, definition, messenger);

                    this.properties.Add(viewModel);
                }
            }

            this.Notify(() => Properties);
            // Hands the freshly built properties to the handler as the loaded state for these
            // items.
            PropertyHasChangedHandler.PropertiesHasBeenLoaded(this.Items, this.Properties.ToList());
            this.ElementsGroups.OfType<ICustomElementGroup>().ForEach(g => g.Populate(newItems, messenger));

            return true;
        }

        #endregion

        #region Reload
        /// <summary>
        /// Reset all properties to their original values.
        /// </summary>
        public void Reload()
        {
            // Only values are restored; the items and the property list stay as they are.
            this.properties.ForEach(p => p.Reset());
            this.ElementsGroups.OfType<ICustomElementGroup>().ForEach(g => g.Reset());
        }
        #endregion


        #region SetFocus

        /// <summary>
        /// Sets the focus to the first control.
        /// </summary>
        public void SetFocus()
        {
            this.View.SetFocus();
        }

        #endregion

        #region Save

        /// <summary>
        /// Save the values to the items
        /// </summary>
        public bool Save()
        {
            this.IsSaving = true;

            // Changed properties whose definition is read-only are left out of the save.
            var changedProperties = this.properties.Where(x => x.HasChanged && !x.Definition.IsReadOnly).ToList();
            // initialize the save args with the saver as the save callback
            var saveArgs = new PropertyControlViewModelSaveEventArgs { SaveCallback = this.saver.Save };

            try
            {
                // clicked on Save
                // gather all properties and save them

                // 1. if possible prepare save for all properties and check for errors
                changedProperties.ForEach(x => x.PrepareSave());

                // 2. if all good fire the save event - if there are any new items we need to fire the Added event too
                var itemsToAdd = this.items.Where(i => i.IsNew).ToList();
                // Added handlers receive the new items and, through SaveCallback, the saver;
                // setting Cancel stops the group saves, the commits and Saved.
                if (itemsToAdd.Any())
                {
                    saveArgs.Items = itemsToAdd;
                    this.Added.Fire(saveArgs);
                }

                if (!saveArgs.Cancel)
                {
                    // Custom groups save before the properties commit and before Saved fires.
                    this.ElementsGroups.OfType<ICustomElementGroup>().ForEach(g => g.Save());

                    var existingItems = this.items.Where(i => !i.IsNew).ToList();
                    // When every item is new, CommitSave and Saved are skipped, and the values are
                    // handled only through the Added event.
                    if (existingItems.Any())
                    {
                        // The same args object is reused, so a Cancel set by a Saved handler makes
                        // Save return false even though the commits have already run.
                        saveArgs.Items = existingItems;
                        changedProperties.ForEach(p => p.CommitSave());
                        this.Saved.Fire(saveArgs);
                    }
                }
            }
            finally
            {
                // Cleared in finally, so IsSaving stays false after a failed or cancelled save.
                this.IsSaving = false;
            }

            if (saveArgs.Cancel)
                return false;

            // After a successful save the current values become the new baseline, and the reset
            // clears HasChanged; the header then drops the "[*]" marker.
            PropertyHasChangedHandler.PropertiesHasBeenLoaded(this.Items, this.Properties.ToList());
            this.properties.ForEach(p => p.Reset());

            Notify(() => this.Header);
            Notify(() => this.SubHeader);
            Notify(() => this.ReadOnlyImageVisibility);
            Notify(() => this.UnlockImageVisibility);
            return true;
        }

        #endregion

        #region Check for changes

        /// <summary>
        /// Ask the user to save or cancel
        /// </summary>
        /// <returns>The DialogResult</returns>
        public AskResult AskToSaveOrCancel()
        {
            // Nothing changed, so no prompt is shown and the caller may go on.
            if (!HasChanges)
                return AskResult.No;

            var result = this.messageBoxService.YesNoCancel(Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_DATA_CHANGED_CAPTION"));

            switch (result)
            {
                case MessageBoxResult.Cancel:
                    return AskResult.Cancel;

                case MessageBoxResult.Yes:
                {
                    // A save cancelled by an event handler is reported as Cancel, so the caller
                    // does not go on as if the data were stored.
                    if (Save())
                        return AskResult.Yes;

                    return AskResult.Cancel;
                }
                case MessageBoxResult.No:
                    return AskResult.No;
            }

            // Any other dialog result is treated as Cancel.
            return AskResult.Cancel;
        }

        /// <summary>
        /// Asks the user to save - won't do anything if not changed
        /// </summary>
        public void AskToSave()
        {
            if (!HasChanges)
                return;

            var result = this.messageBoxService.YesNo(Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_WARNING"));

            if (result == MessageBoxResult.Yes)
            {
                // The result of Save is ignored here; a cancelled save leaves the changes in
                // place.
                Save();
            }
        }

        #endregion

        #region HandleEvents

        protected sealed override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            messenger.SubscribeTo<PropertyHasChangedEvent>(OnReceivedHasChangedCallback);
            messenger.SubscribeTo<PropertyLostFocusEvent>(OnReceivedLostFocusCallback);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            // Unsubscribes by subscriber, removing both handlers registered in
            // OnSubscribeToEvents.
            messenger.UnsubscribeFrom<PropertyHasChangedEvent>(this);
            messenger.UnsubscribeFrom<PropertyLostFocusEvent>(this);
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            // Stops the messenger from calling into this view model once its window closes.
            OnUnsubscribeFromEvents();
        }

        #endregion

        #region EventCallback
        private bool CanReset()
        {
            // When all items are new, reset (shown as Cancel) is available even without edits.
            var canResetGroup = this.items.All(x => x.IsNew);
            var canResetProp = this.properties.Any(p => p.HasChanged);
            var canResetCust = this.ElementsGroups.OfType<ICustomElementGroup>().Any(g => g.HasChanges());

            return canResetGroup || canResetProp || canResetCust;
        }

        private bool InternalHasChanges()
        {
            var resultProp = this.properties.Any(p => p.HasChanged);
            // Any new item counts as a change, so Save is enabled for a new item with no edits at
            // all.
            var resultNew = this.items.Any(i => i.IsNew);
            var resultCust = this.ElementsGroups.OfType<ICustomElementGroup>().Any(g => g.HasChanges());

            return resultProp || resultNew || resultCust;
        }

        private void OnReceivedHasChangedCallback(PropertyHasChangedEvent obj)
        {
            if (this.handlingHasChangedEvent)
                return;

            // Refreshed before the guard is set, so the "[*]" marker tracks the latest change.
            Notify(() => this.Header);
            this.handlingHasChangedEvent = true;
            PropertyHasChangedHandler.PropertyHasChanged(this.Items, obj, this.Properties.ToList(), this.IsSaving);
            this.handlingHasChangedEvent = false;
            // HasChanges and CanReset depend on the state that just changed, so both commands
            // re-query their enabled state.
            SaveCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
        }

        private void OnReceivedLostFocusCallback(PropertyLostFocusEvent obj)
        {
            // Lost-focus messages are forwarded along with IsSaving, so the handler can tell focus
            // changes caused by saving.
            PropertyLostFocusHandler.PropertyLostFocus(this.Items, obj, this.Properties.ToList(), this.IsSaving);
        }
        #endregion
    }
}
