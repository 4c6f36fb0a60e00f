/*
 * Backs a property edit dialog. Load takes definitions from a data provider, wraps each one in a
 * PropertyViewModel that shares one private messenger, and publishes the dialog's bindable state.
 * Property changes come back through that messenger and go to PropertyHasChangedHandler so
 * dependent properties can react; the OK command's state is then re-evaluated. OK is enabled only
 * when something changed (or a displayed entity is new) and the optional validator passes. Save
 * writes back changed editable properties and closes with true; cancel closes with false and
 * unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Frontend.WPF.Property;
using Desktop.Common.Property.Model;

namespace Desktop.Common.Property
{
    public class PropertyDialogViewModel : ViewModelBase, IPropertyDialogViewModel
    {
        private readonly DelegateCommand closeCommand;
        private readonly IMessenger messenger;
        private readonly IDynElementGroupBuilder groupBuilder;
        private readonly DelegateCommand okCommand;

        private IPropertyDialogDataProvider dataProvider;
        private IPropertyValidator validator;
        private List<PropertyViewModel> properties;
        private IList<IDisplayablePropertiesGroup> groups;

        public PropertyDialogViewModel(IDynElementGroupBuilder groupBuilder)
        {
            // One messenger per dialog keeps the change events of this dialog's properties
            // separate from other dialogs.
            messenger = Messenger.Create("internal property panel messenger");
            this.groupBuilder = groupBuilder;

            // The OK command's CanExecute is CanSave, so RaiseCanExecuteChanged must be called
            // after anything that affects it.
            okCommand = new DelegateCommand(Save, o => CanSave());
            closeCommand = new DelegateCommand(o => Close(o));
        }

        public string Title => dataProvider == null ? string.Empty : dataProvider.Title;

        /// <summary>
        /// Uses the first displayable properties provider's icon; once a data provider is loaded,
        /// at least one provider must exist or First throws.
        /// </summary>
        public object Icon => dataProvider?.GetDisplayablePropertiesProviders().First().Icon;

        public ICommand OkCommand => okCommand;

        public ICommand CancelCommand => closeCommand;

        public bool IsMultiEdit => dataProvider != null && dataProvider.IsMultiEdit;

        public bool FocusFirstEditable => dataProvider != null && dataProvider.FocusFirstEditable;
        public IEnumerable<IProperty> Properties => properties;

        /// <summary>
        /// Built anew by the group builder on every read; null before Load.
        /// </summary>
        public IList<IElementsGroup> UIGroups => groups == null ? null : groupBuilder.GetGroups(groups);

        public bool IsSaving { get; set; }

        public void Load(IPropertyDialogDataProvider dialogDataProvider, IPropertyValidator propertyValidator = null)
        {
            dataProvider = dialogDataProvider;
            validator = propertyValidator;

            properties = new List<PropertyViewModel>();

            // Data must be fully loaded before the group collection and definitions are read
            // below.
            dataProvider.EnsureAllDataIsLoaded();

            var propertiesGroupCollection = dataProvider.PropertiesGroupCollection;

            groups = propertiesGroupCollection.Groups.ToList();

            foreach (var definition in propertiesGroupCollection.Definitions)
            {
                // Refreshable definitions get their value choices recomputed for the displayed
                // entities before their view model is created.
                var refreshOptions = definition as IRefreshValueOptions;
                if (refreshOptions != null)
                {
                    refreshOptions.RefreshValueOptions(dialogDataProvider.GetEntitiesForDisplay());
                }

                var property = new PropertyViewModel(dataProvider.GetDisplayablePropertiesProviders(), definition, messenger);

                EnsureRestrictedValueOptionsHasValues(dialogDataProvider, refreshOptions, definition, property);

                properties.Add(property);
            }

            // Raised only after every property is built, so bindings read a complete list.
            Notify(() => IsMultiEdit);
            Notify(() => Title);
            Notify(() => FocusFirstEditable);
            Notify(() => UIGroups);
            Notify(() => Properties);
            Notify(() => Icon);

            CanSave();
            PropertyHasChangedHandler.PropertiesHasBeenLoaded(dataProvider.GetDisplayablePropertiesProviders(), properties.ToList());

            okCommand.RaiseCanExecuteChanged();

            // Subscribes after PropertiesHasBeenLoaded has run its load-time actions.
            messenger.SubscribeTo<PropertyHasChangedEvent>(PropertyHasChanged);
        }

        public void Close(object obj)
        {
            CanSave();
            DialogResult = false;
            Close();
            Unload();
        }

        public void Unload()
        {
            messenger.UnsubscribeFrom<PropertyHasChangedEvent>(this);
        }

        public bool CanSave()
        {
            if (properties == null)
            {
                return false;
            }

            // Example: no property changed but one displayed entity is new, so hasChanges is true
            // and the validator decides; a null validator counts as valid.
            var hasChanges = properties.Where(p => p.HasChanged).ToList().Any() || dataProvider.GetEntitiesForDisplay().Any(e => e.IsNew);
            var allValid = validator == null || validator.Validate(properties);

            return hasChanges && allValid;
        }

        public void Save(object obj)
        {
            // Every provider must accept the changes; a single refusal leaves the dialog open
            // without saving.
            var allValid = dataProvider.GetDisplayablePropertiesProviders().All(i => i.ValidateChangesBeforeSave(Properties));
            if (!allValid)
            {
                return;
            }

            // IsSaving stays true while the writes run, and PropertyHasChanged forwards it to
            // change actions raised during the save; read-only properties are never saved.
            IsSaving = true;
            properties.Where(x => x.HasChanged && !x.Definition.IsReadOnly)
                .ForEach(x => x.Save());
            DialogResult = true;
            IsSaving = false;
            Close();
        }

        public void PropertyHasChanged(PropertyHasChangedEvent propertyHasChanged)
        {
            PropertyHasChangedHandler.PropertyHasChanged(dataProvider.GetDisplayablePropertiesProviders(), propertyHasChanged, properties.CopyList(), IsSaving);
            okCommand.RaiseCanExecuteChanged();
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            Unload();
        }

        private static void EnsureRestrictedValueOptionsHasValues(
            IPropertyDialogDataProvider dialogDataProvider,
            IRefreshValueOptions refreshValueOptions,
            IDisplayablePropertyDefinition definition,
            IProperty vm)
        {
            // Only refreshable definitions whose choices contain no null are preselected, and only
            // when every displayed entity is new and the value is empty; with no choices, the
            // value is set to null.
            if (refreshValueOptions == null) return;
            if (!definition.ValueChoices.All(i => i != null)) return;
            if (dialogDataProvider.GetEntitiesForDisplay().All(i => i.IsNew) && vm.Value == null)
            {
                vm.Value = definition.ValueChoices.FirstOrDefault();
            }
        }
    }
}
