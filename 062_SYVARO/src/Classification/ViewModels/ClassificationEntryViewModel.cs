/*
 * Drives the classification tree pane and keeps it in step with the scope's selections and with
 * edits to classifications, articles and systems. The constructor subscribes to selection, add,
 * delete and edit events for classification types, entries, articles and systems, and to focus
 * changes. TreeView builds the tree lazily from types filtered by the current perspective and
 * reloads it on every read; OnShown discards it so the next read rebuilds it. Selections flow both
 * ways: scope selections are pushed into the tree, and tree selection changes are written back to
 * the scope with focus. Editing a classification type asks for confirmation before an item or
 * system flag is cleared, and afterwards removes matching assignment rows from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Desktop.Common.ViewModels;
using Frontend.Controls.WPF.Property;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using SYVARO.Classification.Views;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Edm;
using Infrastructure.ORM;
using Infrastructure.Property.Model;

namespace SYVARO.Classification.ViewModels
{
    public class ClassificationEntryViewModel : BasePaneViewModel<ClassificationEntriesView>
    {
        #region member variables

        /// <summary>
        /// Only RefreshWithSystem uses this, to look up systems.
        /// </summary>
        private readonly ISqlExecuter executer;
        private readonly Domain.IProject project;
        private readonly Desktop.Common.Perspective.IPerspectiveManager perspectiveManager;
        /// <summary>
        /// Null until TreeView is first read, and reset to null in OnShown.
        /// </summary>
        private ClassificationTreeWidgetViewModel treeView;

        /// <summary>
        /// Set to true when focus moves to a classification entry and to false when it moves to an
        /// article level; other focus changes leave it as it is. Only RefreshWithArticle reads it.
        /// </summary>
        private bool hasRelativeFocus;

        #endregion

        public ClassificationEntryViewModel(Mediator scope, ISqlExecuter executer, Domain.IProject project, Desktop.Common.Perspective.IPerspectiveManager perspectiveManager)
            : base(new ClassificationEntriesView(), scope)
        {
            this.executer = executer;
            this.project = project;
            this.perspectiveManager = perspectiveManager;

            Scope.For<Domain.ClassificationType>().Selection.Changed.After += OnClassificationSelected;
            Scope.For<Domain.ClassificationType>().Edit.Before += BeforeClassificationTypeEdited;
            Scope.For<Domain.ClassificationType>().Edit.After += AfterClassificationTypeEdited;

            Scope.For<Domain.ClassificationEntry>().Selection.Changed.After += OnClassificationEntrySelected;
            // Any added, deleted or edited entry rebuilds the tree view and reapplies the entry
            // selection.
            Scope.For<Domain.ClassificationEntry>().Add.After += c => Refresh();
            Scope.For<Domain.ClassificationEntry>().Delete.After += c => Refresh();
            Scope.For<Domain.ClassificationEntry>().Edit.After += c => Refresh();

            // Added or edited articles go through RefreshWithArticle's checks, while a deleted
            // article always refreshes.
            Scope.For<Domain.Article>().Add.After += RefreshWithArticle;
            Scope.For<Domain.Article>().Delete.After += c => Refresh();
            Scope.For<Domain.Article>().Edit.After += RefreshWithArticle;

            // Systems follow the same pattern as articles, with RefreshWithSystem deciding for
            // adds and edits.
            Scope.For<Domain.System>().Add.After += RefreshWithSystem;
            Scope.For<Domain.System>().Delete.After += c => Refresh();
            Scope.For<Domain.System>().Edit.After += RefreshWithSystem;

            Scope.Focus.Changed += OnFocusChanged;
        }

        public TreeViewWidgetViewModel TreeView
        {
            get
            {
                if (treeView == null)
                {
                    var treeViewItemProvider = new DbItemMapperBuilder<Domain.ClassificationType>();

                    // The item perspective lists only types flagged as item classifications and
                    // the system perspective only those flagged as system classifications; any
                    // other perspective passes null instead of a type list.
                    if (perspectiveManager.CurrentPerspective == Desktop.Common.Perspective.PerspectiveTypes.ItemPerspective)
                    {
                        treeView = new ClassificationTreeWidgetViewModel(treeViewItemProvider.Filter(f => f.Where(x => x.IsItemClassification).IsTrue()).Get(), true, null);
                    }
                    else if (perspectiveManager.CurrentPerspective == Desktop.Common.Perspective.PerspectiveTypes.SystemPerspective)
                    {
                        treeView = new ClassificationTreeWidgetViewModel(treeViewItemProvider.Filter(f => f.Where(x => x.IsSystemClassification).IsTrue()).Get(), true, null);
                    }
                    else
                    {
                        treeView = new ClassificationTreeWidgetViewModel(null, true, null);
                    }

                    // The handler is attached once per tree instance, so a tree rebuilt after
                    // OnShown gets its own subscription.
                    treeView.SelectionChanged += OnClassificationEntrySelectionChanged;
                }

                // Every read reloads the tree, including the first one right after it is built, so
                // each re-read of the property shows current data.
                treeView.Reload();
                return treeView;
            }
        }

        protected sealed override string PaneName
        {
            get
            {
                // Every perspective other than the system perspective uses the general
                // classification title.
                if (perspectiveManager.CurrentPerspective == Desktop.Common.Perspective.PerspectiveTypes.SystemPerspective)
                {
                    return Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM_CLASSIFICATION");
                }

                return Torvoza.Galtenix.Language.Language.GetLang("LANG_CLASSIFICATION");
            }
        }

        protected override void Focused()
        {
            Scope.Focus.Set<ClassificationEntryViewModel>();
        }

        protected override void OnShown()
        {
            base.OnShown();

            // Clearing the field makes the next read rebuild the tree with the filter for the
            // perspective that is current now.
            treeView = null;
            Notify(() => TreeView);
        }

        private void OnClassificationEntrySelected(IEnumerable<Domain.ClassificationEntry> entries)
        {
            // Before TreeView has been read the field is null and there is no tree to update yet.
            if (treeView == null)
            {
                return;
            }

            treeView.Selection = entries;
        }

        private void OnClassificationSelected(IList<Domain.ClassificationType> classifications)
        {
            if (treeView == null)
            {
                return;
            }

            // This follows the same null guard as the entry handler above.
            treeView.Selection = classifications;
        }

        private void OnFocusChanged(Type entityType, Type paneViewModelType)
        {
            // The flag tracks only these two entity types; focus moves involving other types leave
            // it unchanged.
            if (entityType == typeof(Domain.ClassificationEntry))
            {
                hasRelativeFocus = true;
            }

            if (entityType == typeof(Domain.ArticleLevel))
            {
                hasRelativeFocus = false;
            }
        }

        private void Refresh()
        {
            Notify(() => TreeView);
            
            // The rebuilt tree receives the scope's current entry selection again.
            treeView.Selection = Scope.For<Domain.ClassificationEntry>().Selection.Get();
        }

        /// <summary>
        /// Runs only while an entry is selected. It loads the systems that match the first selected
        /// entry's SystemsFilter and refreshes only when none of the changed systems is among them.
        /// </summary>
        private void RefreshWithSystem(IList<Domain.System> systems)
        {
            if (!Scope.For<Domain.ClassificationEntry>().Selection.Get().Any())
            {
                return;
            }

            var classificationEntrySystemProvider = new Domain.SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), executer, project);
            if (!classificationEntrySystemProvider.GetItems(classificationEntrySystemProvider.GetDefaultAttributeDefinitions(), Scope.For<Domain.ClassificationEntry>().Selection.Get().First().SystemsFilter, 0, 0, null).Any(x => systems.Contains(x)))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Ignored unless the entry pane was the last to have focus. With a selected entry, it
        /// loads the articles matching that entry's ArticlesFilter and refreshes only when none of
        /// the changed articles is among them.
        /// </summary>
        private void RefreshWithArticle(IList<Domain.Article> articles)
        {
            if (!hasRelativeFocus)
            {
                return;
            }

            Domain.ClassificationEntry selected = Scope.For<Domain.ClassificationEntry>().Selection.Get().FirstOrDefault();
            if (selected != null)
            {
                DbItemMapperBuilder<Domain.Article> mapperBuilder = DbItemMapperBuilder.Create<Domain.Article>();
                if (!mapperBuilder.GetItems(mapperBuilder.GetDefaultAttributeDefinitions(), selected.ArticlesFilter, 0, 0, null).Any(x => articles.Contains(x)))
                {
                    Refresh();
                }                
            }
        }

        /// <summary>
        /// Writes the tree selection back to the scope. An empty selection clears types, entries
        /// and systems. Otherwise entries take precedence over types, so a selection holding one
        /// entry and one type sets only the entry selection and clears the type selection. Objects
        /// of any other kind clear both selections but leave the system selection alone.
        /// </summary>
        private void OnClassificationEntrySelectionChanged(IEnumerable<object> selection)
        {
            var list = selection.ToList();
            if (list.Count == 0)
            {
                Scope.For<Domain.ClassificationType>().Selection.Clear();
                Scope.For<Domain.ClassificationEntry>().Selection.Clear();
                Scope.For<Domain.System>().Selection.Clear();
                return;
            }

            if (list.OfType<Domain.ClassificationEntry>().Any())
            {
                Scope.For<Domain.ClassificationType>().Selection.Clear();
                Scope.For<Domain.ClassificationEntry>().Selection.Set(list.OfType<Domain.ClassificationEntry>().ToList());
                Scope.Focus.Set<ClassificationEntryViewModel>();
            }
            else if (list.OfType<Domain.ClassificationType>().Any())
            {
                Scope.For<Domain.ClassificationEntry>().Selection.Clear();
                Scope.For<Domain.ClassificationType>().Selection.Set(list.OfType<Domain.ClassificationType>().ToList());
                Scope.Focus.Set<ClassificationEntryViewModel>();
            }
            else
            {
                Scope.For<Domain.ClassificationEntry>().Selection.Clear();
                Scope.For<Domain.ClassificationType>().Selection.Clear();
            }
        }

        /// <summary>
        /// For each edited type, loads the stored version by Id and compares the flags. If any type
        /// loses its item or its system flag, the user is asked once for the whole batch, and a
        /// negative answer cancels the edit.
        /// </summary>
        private void BeforeClassificationTypeEdited(IEnumerable<Domain.ClassificationType> types, OperationInfo info)
        {
            DbItemMapperBuilder<Domain.ClassificationType> mapper = new DbItemMapperBuilder<Domain.ClassificationType>();
            bool change = false;

            foreach (var type in types)
            {
                Domain.ClassificationType original = mapper.GetItem(type.Id);

                // Because && binds tighter than ||, each flag is checked on its own. For example,
                // an original with IsItemClassification true and an edited copy with false counts
                // as a change even when the system flag is unchanged.
                if (original.IsItemClassification && !type.IsItemClassification ||
                    original.IsSystemClassification && !type.IsSystemClassification)
                {
                    change = true;
                }
            }

            if (change &&
                !AskForBool(Torvoza.Galtenix.Language.Language.GetLang("LANG_CLASSIFICATION_TYPE_CHANGED")))
            {
                info.Cancel = true;
            }
        }

        /// <summary>
        /// Runs for every edited type, whether or not a flag actually changed, and deletes
        /// assignment rows for each flag that is now false.
        /// </summary>
        private void AfterClassificationTypeEdited(IEnumerable<Domain.ClassificationType> types)
        {
            foreach (var type in types)
            {
                if (!type.IsItemClassification)
                {
                    // Both statements run in one call, and type.Id is passed once for each of the
                    // two placeholders.
                    CSQLQuery.ExecuteNoneQuery(
                        "DELETE FROM article_level_classification WHERE type_id = ?; DELETE FROM article_classification WHERE classification_type_id = ?",
                        new object[] { type.Id, type.Id });
                }

                if (!type.IsSystemClassification)
                {
                    // A type without the system flag loses all of its system assignments.
                    CSQLQuery.ExecuteNoneQuery(
                        "DELETE FROM system_classification WHERE classification_type_id = ?",
                        new object[] { type.Id });
                }
            }
        }
    }
}
