/*
 * Builds a new classification entry under the first selected entry, or directly under the first
 * selected type when no entry is selected. The user fills in its code and name in a property
 * dialog, and the entry is saved through the mediator's Add action. The dialog's rows come from
 * NewEntryDialogDataProvider, and CodeAndNameValidator checks them; both are nested here and both
 * read property definitions from the mapper factory. Availability is re-evaluated whenever the
 * entry or type selection changes. After a successful save, the entry pane gets the focus and the
 * new entry becomes the selection.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Container = Frontend.Infrastructure.DI.Container;

namespace Desktop.Common.Classification.Commands
{
    /// <summary>
    /// Creates a classification entry below the selected entry, or at the top of the selected
    /// type, through a property dialog of its code and name (both required); admins only.
    /// </summary>
    public class CreateClassificationEntryCommand : DesktopCommand
    {
        /// <summary>
        /// Passed to the dialog data provider and to the persister that saves the entry.
        /// </summary>
        private readonly ISqlExecuterWithParams executer;
        private readonly IUserPermission userPermission;

        public CreateClassificationEntryCommand(Mediator scope, ISqlExecuterWithParams executer, IUserPermission userPermission)
            : base(scope)
        {
            this.executer = executer;
            this.userPermission = userPermission;
            // Both selections feed CanExecuteCore, so the command has to be re-evaluated when
            // either one changes.
            RefreshCanExecuteWhenSelectionChange<ClassificationEntry>();
            RefreshCanExecuteWhenSelectionChange<ClassificationType>();
        }

        public override string Title => Language.GetLang("LANG_NEW");

        /// <summary>An entry or a type must be selected to give the new entry its place.</summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return userPermission.IsAdmin
                && (Scope.For<ClassificationEntry>().Selection.Get().Any() || Scope.For<ClassificationType>().Selection.Get().Any());
        }

        protected override void ExecuteCore(object parameter)
        {
            // The parent's type is copied to the entry; a top entry takes the selected type.
            var entry = new ClassificationEntry { Parent = Scope.For<ClassificationEntry>().Selection.Get().FirstOrDefault() };
            // The id is copied along with the reference; with no selected entry both stay null and
            // the entry becomes a top entry.
            entry.ParentId = entry.Parent?.Id;
            // When the entry has no type at this point, the first selected type is used.
            if (entry.ClassificationType == null)
            {
                entry.ClassificationType = Scope.For<ClassificationType>().Selection.Get().FirstOrDefault();
                if (entry.ClassificationType == null)
                {
                    // With neither an entry nor a type selected, the entry has no place, so the
                    // command does nothing.
                    return;
                }
            }

            var mapperFactory = Container.Instance.Get<IItemPropertyMapperFactory>();
            var view = new PropertyDialog();
            // The dialog view creates its own view model; the cast assumes it is a
            // PropertyDialogViewModel.
            var dialogViewModel = (PropertyDialogViewModel)view.DataContext;
            var provider = Container.Instance.Get<IDisplayablePropertiesProviderFactory>().GetFor(entry);
            dialogViewModel.Load(
                new NewEntryDialogDataProvider(entry, provider, mapperFactory, executer)
                {
                    Title = string.Format("{0} {1}", Language.GetLang("LANG_NEW"), entry.ClassificationType.Name)
                },
                new CodeAndNameValidator(mapperFactory));
            // Cancelling discards the unsaved entry.
            if (!new WpfUtilWrapper().ShowDialog(view, dialogViewModel))
            {
                return;
            }

            // Focus and selection move to the new entry only when it was saved.
            if (Scope.For<ClassificationEntry>().Add.Execute(new[] { entry }, e => new DbItemPersister<ClassificationEntry>(executer).Save(e)))
            {
                // The pane that shows ClassificationEntry items gets the focus for that type.
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(ClassificationEntry)), typeof(ClassificationEntry));
                Scope.For<ClassificationEntry>().Selection.Set(entry);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Only the admin role is required here; the selection rules are in CanExecuteCore.
            return new List<IStaticPermissionCheck> { new HasAdminRole(userPermission) };
        }

        /// <summary>Code and name must both be filled.</summary>
        private sealed class CodeAndNameValidator : IPropertyValidator
        {
            private readonly IItemPropertyMapperFactory mapperFactory;

            public CodeAndNameValidator(IItemPropertyMapperFactory mapperFactory)
            {
                this.mapperFactory = mapperFactory;
            }

            public bool Validate(IEnumerable<PropertyViewModel> properties)
            {
                // Only properties whose definition equals the Code or Name definition are checked;
                // any other property passes whatever it holds. If neither is present, All over the
                // empty set returns true. Example: Code "A1" with Name "" returns false.
                var mapper = mapperFactory.Get<ClassificationEntry>();
                var required = new[] { mapper.GetProperty(x => x.Code), mapper.GetProperty(x => x.Name) };
                return properties.Where(p => required.Any(r => p.Definition.Equals(r))).All(p => !string.IsNullOrEmpty((string)p.Value));
            }
        }

        /// <summary>The dialog shows the entry's code and name.</summary>
        private sealed class NewEntryDialogDataProvider : SingleItemDialogDataProvider<ClassificationEntry>
        {
            private readonly IItemPropertyMapperFactory mapperFactory;

            public NewEntryDialogDataProvider(ClassificationEntry item, IDisplayablePropertiesProvider provider, IItemPropertyMapperFactory mapperFactory, ISqlExecuter executer)
                : base(item, provider, executer)
            {
                this.mapperFactory = mapperFactory;
            }

            public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
            {
                get
                {
                    // A new collection is built on each read: one group, named after the Name
                    // property's category, with the Code row above the Name row.
                    var mapper = mapperFactory.Get<ClassificationEntry>();
                    var group = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).AsDisplayableAttributeDefinition().Category);
                    group.AddRow(mapper.GetProperty(x => x.Code));
                    group.AddRow(mapper.GetProperty(x => x.Name));
                    var collection = new DisplayablePropertiesGroupCollection();
                    collection.AddGroup(group);
                    return collection;
                }
            }
        }
    }
}
