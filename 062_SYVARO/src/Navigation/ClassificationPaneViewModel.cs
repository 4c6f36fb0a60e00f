/*
 * Shows one classification type as a navigation pane whose tree has that type as its single root.
 * The pane follows add, edit and delete events from the shared Mediator scope to keep the tree
 * current. Editing a type asks for confirmation first when the type loses its item or system flag.
 * After the edit, the matching assignment rows are deleted from the database. The context menu
 * provider in the same file offers create and delete commands for entries when they can run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Desktop.Common.Commands;
using Desktop.Common.Navigation;
using Desktop.Common.Notification;
using Torvoza.Galtenix.ORM;
using SYVARO.Classification;
using SYVARO.Classification.Commands;

namespace SYVARO.Navigation
{
    public sealed class ClassificationPaneViewModel : BaseNavigationPaneViewModel<ClassificationType, ClassificationEntry, ClassificationPaneView>
    {
        public ClassificationPaneViewModel(ClassificationType classificationType, Mediator scope)
            : base(new ClassificationPaneView(), scope, classificationType)
        {
            // The first callback selects the root, meaning the first tree item whose item is
            // exactly a ClassificationType; First throws if the source holds none. The second
            // callback puts back a saved list of selected items as it is.
            SelectionPreserver = new SelectionPreserver<ClassificationType, ClassificationEntry>
                (scope,
                () =>
                    {
                        var type = (ClassificationType)TreeView.Source.First(tvi => tvi.Item.GetType() == typeof(ClassificationType)).Item;
                        TreeView.Selection = new List<ClassificationType>()
                                                 {
                                                     type
                                                 };
                    }, selectedItems => { TreeView.Selection = selectedItems; });
            Scope.For<ClassificationType>().Selection.Set(classificationType);
        }

        protected sealed override string PaneName
        {
            // Falls back to the localized generic label only when the root type's Name is null; an
            // empty name is kept.
            get { return RootNode.Name ?? Language.GetLang("LANG_CLASSIFICATION"); }
        }

        protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            // The context menu provider comes from the configured container, so the registered
            // implementation decides which menu items the tree offers.
            var itemClassificationTreeContextMentuItemsResolver = Configure.Instance.Container.Get<IClassificationTreeContextMenuItemsProvider>();

            // The tree gets a one-element list, so RootNode is its only top-level item.
            return new ClassificationTreeWidgetViewModel(new List<ClassificationType>() { RootNode }, false, itemClassificationTreeContextMentuItemsResolver);
        }

        protected override void OnUpdateTreeViewSource()
        {
            var treeWidgetViewModel = (ClassificationTreeWidgetViewModel)TreeView;
            treeWidgetViewModel.Reload();
            RestoreSelection();

            var classificationItemDragDropManager = new ItemClassificationDragAndDropManager();

            // Decoration runs after Reload and RestoreSelection, so it walks the reloaded Source.
            // One new drag and drop manager is passed for the whole source.
            RecursivelyDecorateWithDragAndDropManager(TreeView.Source, classificationItemDragDropManager);
        }

        protected override void OnSubscribeToGlobalEvents()
        {
            base.OnSubscribeToGlobalEvents();
            
            Scope.For<ClassificationType>().Edit.Before += BeforeClassificationTypeEdited;
            Scope.For<ClassificationType>().Edit.After += AfterClassificationTypeEdited;

            Scope.For<ClassificationEntry>().Add.After += AfterClassificationEntryAdded;
            Scope.For<ClassificationEntry>().Delete.After += AfterClassificationEntryDeleted;
            Scope.For<ClassificationEntry>().Edit.After += AfterClassificationEntryEdited;
        }

        protected override void OnUnsubscribeToGlobalEvents()
        {
            base.OnUnsubscribeToGlobalEvents();
            
            Scope.For<ClassificationType>().Edit.Before.RemoveHandler(BeforeClassificationTypeEdited);
            Scope.For<ClassificationType>().Edit.After.RemoveHandler(AfterClassificationTypeEdited);

            // Entry handlers are removed with RemoveHandlerFor(this), while the type handlers
            // above are removed by delegate. Each subscription made in OnSubscribeToGlobalEvents
            // has a matching removal here.
            Scope.For<ClassificationEntry>().Add.After.RemoveHandlerFor(this);
            Scope.For<ClassificationEntry>().Delete.After.RemoveHandlerFor(this);
            Scope.For<ClassificationEntry>().Edit.After.RemoveHandlerFor(this);
        }

        protected override void SetTreeSelectionToGlobalSelection()
        {
            // A selected classification type wins over selected entries. The type selection is
            // copied into a new list, while the entry selection is handed over as returned.
            if (Scope.For<ClassificationType>().Selection.Get().Any())
            {
                TreeView.Selection = new List<ClassificationType>(Scope.For<ClassificationType>().Selection.Get());
            }
            else
            {
                TreeView.Selection = Scope.For<ClassificationEntry>().Selection.Get();
            }
        }

        private void Refresh()
        {
            var treeWidgetViewModel = (ClassificationTreeWidgetViewModel)TreeView;
            treeWidgetViewModel.Reload();
            RestoreSelection();

            var classificationItemDragDropManager = new ItemClassificationDragAndDropManager();

            RecursivelyDecorateWithDragAndDropManager(TreeView.Source, classificationItemDragDropManager);
        }

        private  void BeforeClassificationTypeEdited(IEnumerable<ClassificationType> types, OperationInfo info)
        {
            bool someTypeschanged = false;

            // Each edited type is compared with the copy loaded by its Id through
            // DbItemMapperBuilder. Only a flag going from true to false counts: stored
            // IsItemClassification true and edited false marks a change, but turning a flag on
            // does not.
            var builder = new DbItemMapperBuilder<ClassificationType>();
            foreach (var type in types)
            {
                var copy = builder.GetItem(type.Id);
                if (copy.IsItemClassification && ! type.IsItemClassification
                    || copy.IsSystemClassification && ! type.IsSystemClassification)
                {
                    someTypeschanged = true;
                }
            }

            if (someTypeschanged)
            {
                // One question covers all edited types, and no prompt appears when no flag was
                // removed. Declining sets info.Cancel.
                if (!AskForBool(Language.GetLang("LANG_CLASSIFICATION_TYPE_CHANGED")))
                {
                    info.Cancel = true;
                }
            }
        }

        private void AfterClassificationTypeEdited(IEnumerable<ClassificationType> types)
        {
            // Runs for every edited type, not only those whose flags changed. A type without
            // IsItemClassification loses its rows in article_level_classification and
            // article_classification, and one without IsSystemClassification loses its
            // system_classification rows.
            foreach (var type in types)
            {
                if (!type.IsItemClassification)
                {
                    // Two statements share one call, so type.Id is passed once for each
                    // placeholder, in order.
                    CSQLQuery.ExecuteNoneQuery("DELETE FROM article_level_classification WHERE type_id = ?; " +
                        "DELETE FROM article_classification WHERE classification_type_id = ?", type.Id, type.Id);
                }
                if (!type.IsSystemClassification)
                {
                    CSQLQuery.ExecuteNoneQuery("DELETE FROM system_classification WHERE classification_type_id = ?", type.Id);
                }
            }
        }

        /// <summary>
        /// Adding or deleting entries reloads the whole tree through Refresh, which also restores
        /// the selection and the drag and drop decoration.
        /// </summary>
        private void AfterClassificationEntryAdded(IEnumerable<ClassificationEntry> newEntries)
        {
            Refresh();
        }

        private void AfterClassificationEntryDeleted(IEnumerable<ClassificationEntry> deletedEntries)
        {
            Refresh();
        }

        private void AfterClassificationEntryEdited(IEnumerable<ClassificationEntry> editedEntries)
        {
            // Edits refresh only the edited items in place, without reloading the tree.
            TreeView.RefreshItem(editedEntries);
        }
    }

    /// <summary>
    /// Builds a fresh list on each call and adds the create and delete items only when their
    /// commands can execute, so the list can be empty.
    /// </summary>
    public class ClassificationTreeContextMenuItemsProvider : IClassificationTreeContextMenuItemsProvider, IContextMenuItemsProvider
    {
        private readonly Mediator scope;

        public ClassificationTreeContextMenuItemsProvider(Mediator scope)
        {
            this.scope = scope;
        }

        public IEnumerable<MenuItem> GetContextMenuItems()
        {
            var menuItems = new List<MenuItem>();

            var createCommand = new CreateClassificationEntryCommand(scope, null);
            if (createCommand.CanExecute(null))
            {
                menuItems.Add(new MenuItem
                                  {
                                      Command = createCommand,
                                      Header = Language.GetLang("LANG_NEW_CLASSIFICATION")
                                  });
            }

            // The delete command is checked against the current user of the running project
            // instance.
            var deleteCommand = new DeleteClassificationEntryCommand(scope, ProjectBase.CurrentInstance.CurrentUser);
            if (deleteCommand.CanExecute(null))
            {
                menuItems.Add(new MenuItem
                                  {
                                      Command = deleteCommand,
                                      Header = Language.GetLang("LANG_DELETE_CLASSIFICATION")
                                  });
            }

            return menuItems;
        }
    }
}
