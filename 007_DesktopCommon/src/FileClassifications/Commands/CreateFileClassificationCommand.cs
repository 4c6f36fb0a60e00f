/*
 * Creates a new file classification, passing the single selected classification to the service's
 * CreateNew, or null when nothing is selected. ExecuteCore shows a property dialog limited to the
 * Name field, validated so the name is not empty, and then saves. On success it announces the
 * addition, selects the new item and focuses the classifications view. Only users with IsAdmin set
 * can run it, and selecting more than one classification disables it.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;

namespace Desktop.Common.FileClassifications.Commands
{
    public class CreateFileClassificationCommand : DesktopCommand
    {
        private readonly ISqlExecuter executer;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IFileClassificationService fileClassificationService;
        private readonly IUserPermission user;

        public CreateFileClassificationCommand(Mediator scope, ISqlExecuter executer, IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory, IItemPropertyMapperFactory propertyMapperFactory, IFileClassificationService fileClassificationService, IUserPermission user) 
            : base(scope)
        {
            this.executer = executer;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.fileClassificationService = fileClassificationService;
            this.user = user;
            // Re-evaluating on selection change keeps the at-most-one-selected rule in CanExecute
            // current.
            RefreshCanExecuteWhenSelectionChange<FileClassification>();
        }

        public override string Title 
            =>  Language.GetLang("LANG_NEW");

        protected override bool CanExecuteCore(object parameter)
        {
            if (!user.IsAdmin)
                return false;

            // A selection of zero counts as valid: the new classification is then created with a
            // null argument.
            return Scope.For<FileClassification>().Selection.Get().Count <= 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedItems = Scope.For<FileClassification>().Selection.Get().AsList();

            // Execution enforces the same at-most-one rule as CanExecute rather than relying on
            // it.
            if (selectedItems.Count > 1)
                return;

            var selectedItem = selectedItems.OnlyOrDefault();

            var newFileClassification = fileClassificationService.CreateNew(selectedItem);
            var view = new PropertyDialog();
            // The cast takes the view model from the view's DataContext, so PropertyDialog must
            // provide one of type PropertyDialogViewModel; it is loaded before being shown.
            var propertyViewModel = (PropertyDialogViewModel)view.DataContext;
            var displayablePropertiesProvider = displayablePropertiesProviderFactory.GetFor(newFileClassification);
            // The nested data provider limits the dialog to the Name field, and the nested
            // validator rejects the values while that field is empty.
            propertyViewModel.Load(new NewFileClassificationDialogDataProvider(newFileClassification, displayablePropertiesProvider, propertyMapperFactory, executer)
            {
                Title = Language.GetLang("LANG_NEW_FILE_CLASSIFICATION")
            }, new FileClassificationPropertyValidator(propertyMapperFactory));
            // Nothing is saved or announced if the dialog is cancelled or the save fails, and
            // CreateNew's unsaved child leaves the parent's list again.
            if (!new WpfUtilWrapper().ShowDialog(view, propertyViewModel) || !fileClassificationService.Save(newFileClassification))
            {
                selectedItem?.Subclassifications.Remove(newFileClassification);
                return;
            }

            // Notification, selection and focus happen only after the dialog was confirmed and the
            // save reported success.
            Scope.For<FileClassification>().Add.FireAfter(newFileClassification);
            Scope.For<FileClassification>().Selection.Set(newFileClassification);

            Scope.Focus.Set<FileClassificationsViewModel>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAdminRole(user)
            };
        }

        /// <summary>
        /// Accepts the dialog's values only when the Name property's value is a non-empty string.
        /// First throws if no property matches the Name definition, and the cast throws if that
        /// value is not a string.
        /// </summary>
        private sealed class FileClassificationPropertyValidator : IPropertyValidator
        {
            private readonly IItemPropertyMapperFactory propertyMapperFactory;

            public FileClassificationPropertyValidator(IItemPropertyMapperFactory propertyMapperFactory)
            {
                this.propertyMapperFactory = propertyMapperFactory;
            }

            public bool Validate(IEnumerable<PropertyViewModel> properties)
            {
                var propertyMapper = propertyMapperFactory.Get<FileClassification>();
                var nameProperty = propertyMapper.GetProperty(x => x.Name);

                // A null value casts to null and counts as empty, so validation fails.
                return !string.IsNullOrEmpty((string)properties.First(d => d.Definition.Equals(nameProperty)).Value);
            }
        }

        /// <summary>
        /// Dialog data for a new classification showing only Name, in a group named after Name's
        /// category. Its layout does not come from the provider handed to the base class, and a new
        /// collection is built on each read.
        /// </summary>
        private sealed class NewFileClassificationDialogDataProvider : SingleItemDialogDataProvider<FileClassification>
        {
            private readonly IItemPropertyMapperFactory propertyMapperFactory;

            public NewFileClassificationDialogDataProvider(FileClassification item, IDisplayablePropertiesProvider provider, IItemPropertyMapperFactory propertyMapperFactory, ISqlExecuter executer)
                   : base(item, provider, executer)
            {
                this.propertyMapperFactory = propertyMapperFactory;
            }

            public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
            {
                get
                {
                    var mapper = propertyMapperFactory.Get<FileClassification>();
                    var displayableAttributes = new DisplayablePropertiesGroup(
                        mapper.GetProperty(x => x.Name).AsDisplayableAttributeDefinition().Category);
                    displayableAttributes.AddRow(mapper.GetProperty(x => x.Name));

                    var displayablePropertiesGroupCollection = new DisplayablePropertiesGroupCollection();
                    displayablePropertiesGroupCollection.AddGroup(displayableAttributes);

                    return displayablePropertiesGroupCollection;
                }
            }
        }
    }
}
