/*
 * Creates a new file classification, either as a child of the single selected classification or at
 * the root, once the user has entered its name in a property dialog. Execute works out the next
 * free position among the new item's siblings and opens a PropertyDialog backed by the nested data
 * provider and validator. It then persists the item and announces it through the mediator: it
 * fires Add, selects the item and focuses the classifications view. CanExecute and the static
 * permission check both require the injected user to be an admin, and both CanExecute and Execute
 * refuse when more than one classification is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Files.ViewModels;
using SYVARO.PropertyPane.Provider.DbParametricItem;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace SYVARO.Files.Commands {
    public class CreateFileClassificationCommand : MidafenCommand {
        /// <summary>
        /// Read as IsAdmin in CanExecute and wrapped in HasAdminRole for the static permission
        /// check, so both gates use the same user.
        /// </summary>
        private readonly IUserPermission user;

        /// <summary>
        ///     Creates a command instance with the specified scope.
        /// </summary>
        /// <param name="scope">The scope.</param>
        public CreateFileClassificationCommand(Mediator scope, IUserPermission user) : base(scope) {
            this.user = user;
        }

        /// <summary>
        ///     Gets the title of this command. Must be the same regardless of <see cref="ICommand.CanExecute" /> or
        ///     <see cref="ICommand.Execute" />.
        /// </summary>
        public override string Title {
            get { return Language.GetLang("LANG_NEW"); }
        }

        /// <summary>
        ///     Check if this command can be executed. Used to determine if a UI element, triggering this command should be enabled
        ///     or not.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>True if and only if this command is allowed to be executed.</returns>
        public override bool CanExecute(object parameter) {
            // The admin check runs first, so for non-admins the selection is never read.
            if (!user.IsAdmin)
                return false;

            var items = Scope.For<FileClassification>().Selection.Get().ToList();
            // Zero selected items means the new classification goes to the root, and one selected
            // item makes it a child of that item.
            return items.Count <= 1;
        }

        /// <summary>
        ///     Executes the command's main functionality.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        public override void Execute(object parameter) {
            var items = Scope.For<FileClassification>().Selection.Get().ToList();
            // Execute checks the selection count again instead of relying on CanExecute having
            // been called.
            if (items.Count > 1)
                return;

            var item = new FileClassification();
            var parentItem = items.FirstOrDefault();

            if (parentItem != null) {
                if (parentItem.Subclassifications.Any()) {
                    // The next position is one past the largest sibling position, so siblings at
                    // 1, 2 and 5 give 6; gaps are not filled.
                    item.Position = parentItem.Subclassifications.Max(x => x.Position) + 1;
                }
                else {
                    item.Position = 1;
                }

                // Both the foreign key and the navigation property are set, so the persister and
                // the in-memory tree see the same parent.
                item.ParentId = parentItem.Id;
                item.Parent = parentItem;
                // The item is attached to the parent before the dialog opens and is removed from
                // Subclassifications again if the dialog is cancelled or the save fails.
                parentItem.Subclassifications.Add(item);
            }
            else {
                // Root siblings are not held in memory, so they are read from the database with a
                // parent_id IS NULL filter and numbered by the same max-plus-one rule.
                var mapper = DbItemMapperBuilder.Create<FileClassification>();
                var items2 = mapper.GetItems(mapper.GetDefaultAttributeDefinitions(),
                                             new DbFilter("parent_id IS NULL"));
                if (items2.Any()) {
                    item.Position = items2.Max(x => x.Position) + 1;
                }
                else {
                    item.Position = 1;
                }
            }


            var propertyDialog = new PropertyDialog();
            // Relies on PropertyDialog creating a PropertyDialogViewModel as its DataContext; the
            // viewModel is loaded before the dialog is shown.
            var viewModel = (PropertyDialogViewModel) propertyDialog.DataContext;
            viewModel.Load(new NewFileClassificationDialogDataProvider(item) {
                               Title = Language.GetLang("LANG_NEW_FILE_CLASSIFICATION")
                           },
                           new FileClassificationPropertyValidator());

            var util = new WpfUtilWrapper(Scope.Views.DialogOwner);
            // Because of short-circuit evaluation, Save runs only when the dialog was confirmed,
            // and a cancel or a failed save both lead to the rollback below.
            if (!util.ShowDialog(propertyDialog, viewModel) || !new DbItemPersister<FileClassification>(null).Save(item)) {
                if (parentItem != null)
                    parentItem.Subclassifications.Remove(item);
                return;
            }

            // Notifications go out only after a successful save: Add first, then the selection
            // moves to the new item, then focus moves to the classifications view.
            Scope.For<FileClassification>().Add.Fire(new List<FileClassification> {item});
            Scope.For<FileClassification>().Selection.Set(item);
            Scope.Focus.Set<FileClassificationsViewModel>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            // The static check mirrors the IsAdmin test in CanExecute.
            return new List<IStaticPermissionCheck> {new HasAdminRole(user)};
        }

        /// <summary>
        /// Accepts the dialog input only when the Name property holds a non-empty string, and
        /// expects the property list to contain an entry whose definition equals the mapped Name
        /// property.
        /// </summary>
        public class FileClassificationPropertyValidator : IPropertyValidator {
            public bool Validate(IEnumerable<PropertyViewModel> properties) {
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<FileClassification>();
                var nameProperty = mapper.GetProperty(x => x.Name);

                // Both a null value and an empty string fail validation.
                return !string.IsNullOrEmpty((string) properties.First(d => d.Definition.Equals(nameProperty)).Value);
            }
        }

        /// <summary>
        /// Feeds the dialog a single new item, with a SqlExecuter that only logs errors.
        /// </summary>
        private class NewFileClassificationDialogDataProvider : SingleItemDialogDataProvider<FileClassification> {
            public NewFileClassificationDialogDataProvider(FileClassification item)
                : base(
                       item,
                       new FileClassificationDisplayablePropertiesProvider(item),
                       new SqlExecuter(ErrorHandling.LogOnly)) {
            }

            /// <summary>
            /// Built anew on each read: one group, named after the Name property's category,
            /// holding only the Name row, so Name is the only field the user can edit.
            /// </summary>
            public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection {
                get {
                    var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<FileClassification>();
                    var textGroup = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).Category);

                    textGroup.AddRow(mapper.GetProperty(x => x.Name));

                    var collection = new DisplayablePropertiesGroupCollection();
                    collection.AddGroup(textGroup);

                    return collection;
                }
            }
        }
    }
}
