/*
 * Pane view model that shows classification types and their entries as a tree and keeps that tree
 * and the mediator's selections in step in both directions. The TreeView getter builds the widget
 * once, with types filtered by the current perspective's module type, and reloads it on every
 * read. OnShown drops the widget so the next read rebuilds it. Handlers registered in
 * OnSubscribeToEvents refresh the tree after entries, articles or systems change, and confirm
 * classification type edits that turn off item or system use. The widget's SelectionChanged writes
 * into the mediator, and mediator selection events write back into the widget.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Classification.Views;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Classification.ViewModels
{
	public class ClassificationEntryViewModel : BasePaneViewModel<ClassificationEntryView> 
	{
		private readonly ISqlExecuter executer;
		private readonly IProject project;
		private readonly IItemCache itemCache;
		private readonly IDbItemBuilderFactory mapperBuilderFactory;
		private ClassificationTreeWidgetViewModel treeView;
		/// <summary>
		/// Set true when focus moves to ClassificationEntry and false when it moves to
		/// ArticleLevel; any other entity type leaves it unchanged. Only RefreshWithArticle reads
		/// it.
		/// </summary>
		private bool hasRelativeFocus;
		private readonly IClassificationTreeWidgetBoldManager boldManager;

		public ClassificationEntryViewModel(Mediator scope, ISqlExecuter executer, IProject project, IItemCache itemCache, IPerspectiveModule module, IDbItemBuilderFactory mapperBuilderFactory, IClassificationTreeWidgetBoldManager boldManager)
			: base(new ClassificationEntryView(), scope, module)
		{
			this.executer = executer;
			this.project = project;
			this.itemCache = itemCache;
			this.mapperBuilderFactory = mapperBuilderFactory;
			this.boldManager = boldManager;
		}

		public TreeViewWidgetViewModel TreeView
		{
			get
			{
				if (treeView == null)
				{
					var classificationMapper = mapperBuilderFactory.Get<ClassificationType>();
					IEnumerable<ClassificationType> dataSource = null;
					// For a module type other than Articles or Systems, dataSource stays null, and
					// the widget then uses every classification type in the item cache.
					switch (CurrentPerspective.ModuleType)
					{
						case Perspective.ModuleType.Articles:
							dataSource = classificationMapper.Filter(f => f.Where(x => x.IsItemClassification).IsTrue()).Get();
							break;
						case Perspective.ModuleType.Systems:
							dataSource = classificationMapper.Filter(f => f.Where(x => x.IsSystemClassification).IsTrue()).Get();
							break;
					}

					treeView = new ClassificationTreeWidgetViewModel(executer, itemCache, boldManager, dataSource);
					// The handler is attached only when a new widget is created, so it is not
					// added again on later reads.
					treeView.SelectionChanged += OnClassificationEntrySelectionChanged;
				}

				// Runs on every read, so each Notify of TreeView that leads to a read rebuilds the
				// root items from the stored types.
				treeView.Reload();
				return treeView;
			}
		}

		protected sealed override string PaneName
		{
			get
			{
				// A missing perspective falls back to the generic classification title.
				if (CurrentPerspective != null && CurrentPerspective.ModuleType == Perspective.ModuleType.Systems)
				{
					return Languages.Language.GetLang("LANG_SYSTEM_CLASSIFICATION");
				}

				return Languages.Language.GetLang("LANG_CLASSIFICATION");
			}
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

			Scope.For<ClassificationType>().Selection.Changed.After += OnClassificationSelected;
			Scope.For<ClassificationType>().Edit.Before += BeforeClassificationTypeEdited;
			Scope.For<ClassificationType>().Edit.After += AfterClassificationTypeEdited;

			Scope.For<ClassificationEntry>().Selection.Changed.After += OnClassificationEntrySelected;
			// Entry add, delete and edit always refresh; article and system add and edit refresh
			// only when the change touches the selected entry.
			Scope.For<ClassificationEntry>().Add.After += c => Refresh();
			Scope.For<ClassificationEntry>().Delete.After += c => Refresh();
			Scope.For<ClassificationEntry>().Edit.After += c => Refresh();

			Scope.For<Article>().Add.After += RefreshWithArticle;
			Scope.For<Article>().Delete.After += c => Refresh();
			Scope.For<Article>().Edit.After += RefreshWithArticle;

			Scope.For<Domain.System>().Add.After += RefreshWithSystem;
			Scope.For<Domain.System>().Delete.After += c => Refresh();
			Scope.For<Domain.System>().Edit.After += RefreshWithSystem;

			Scope.Focus.Changed += OnFocusChanged;
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();
			Scope.RemoveAllHandlersFor(this);
		}

		protected override void Focused()
		{
			Scope.Focus.Set<ClassificationEntryViewModel>();
		}

		protected override void OnShown()
		{
			base.OnShown();
			// Clearing the field makes the getter build a new widget, with types chosen for the
			// perspective that is current now.
			treeView = null;
			Notify(() => TreeView);
		}

		private void OnClassificationEntrySelected(IEnumerable<ClassificationEntry> entries)
		{
			treeView.Selection = entries;
		}

		private void OnClassificationSelected(IList<ClassificationType> classifications)
		{
			treeView.Selection = classifications;
		}

		private void OnFocusChanged(FocusChangedEventArgs e)
		{
			if (e.EntityType == typeof (ClassificationEntry))
			{
				hasRelativeFocus = true;
			}
			else if (e.EntityType == typeof (ArticleLevel))
			{
				hasRelativeFocus = false;
			}
		}

		/// <summary>
		/// After the rebuild, the mediator's entry selection is put back on the tree.
		/// </summary>
		private void Refresh()
		{
			Notify(() => TreeView);
			treeView.Selection = Scope.For<ClassificationEntry>().Selection.Get();
		}

		private void RefreshWithSystem(IList<Domain.System> systems)
		{
			// With no entry selected there is nothing to compare against. Only the first selected
			// entry's systems are loaded; if systems A and B belong to it, editing B refreshes and
			// editing C does not.
			if (!Scope.For<ClassificationEntry>().Selection.Get().Any())
			{
				return;
			}

			var builder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), executer, project);
			if (builder.GetItems(builder.GetDefaultAttributeDefinitions(), ClassificationEntryFilters.GetSystemsFilter(Scope.For<ClassificationEntry>().Selection.Get().First())).Any(x => systems.Contains(x)))
			{
				Refresh();
			}
		}

		private void RefreshWithArticle(IList<Article> articles)
		{
			// Article changes are checked only while focus last went to entries rather than
			// article levels.
			if (!hasRelativeFocus)
			{
				return;
			}

			var entry = Scope.For<ClassificationEntry>().Selection.Get().FirstOrDefault();
			if (entry != null)
			{
				var builder = mapperBuilderFactory.Get<Article>();
				// IncludeIndirectMatches.None limits the check to articles linked to the entry
				// itself.
				if (builder.GetItems(builder.GetDefaultAttributeDefinitions(), ClassificationEntryFilters.GetArticlesFilter(entry, ClassificationEntryFilters.IncludeIndirectMatches.None))
					.Any(x => articles.Contains(x)))
				{
					Refresh();
				}
			}
		}

		private void OnClassificationEntrySelectionChanged(IEnumerable<object> selection)
		{
		    // Materialised once because the selection is filtered several times below.
		    var selectedItem = selection.ToList();
            if(selectedItem.Count == 0)
            {
                Scope.For<ClassificationType>().Selection.Clear();
                Scope.For<ClassificationEntry>().Selection.Clear();
                Scope.For<Domain.System>().Selection.Clear();
                return;
            }

		    // In a mixed selection entries win; the other kind is cleared so only one of the two
		    // selections is set at a time.
		    if (selectedItem.OfType<ClassificationEntry>().Any())
			{
				Scope.For<ClassificationType>().Selection.Clear();
				Scope.For<ClassificationEntry>().Selection.Set(selectedItem.OfType<ClassificationEntry>().ToList());
				Scope.Focus.Set<ClassificationEntryViewModel>();
			}
			else if (selectedItem.OfType<ClassificationType>().Any())
			{
				Scope.For<ClassificationEntry>().Selection.Clear();
				Scope.For<ClassificationType>().Selection.Set(selectedItem.OfType<ClassificationType>().ToList());
				Scope.Focus.Set<ClassificationEntryViewModel>();
			}
			else
			{
				// Items that are neither kind clear both selections but leave the system selection
				// as it was.
				Scope.For<ClassificationEntry>().Selection.Clear();
				Scope.For<ClassificationType>().Selection.Clear();
			}
		}

		/// <summary>
		/// Each edited type is compared with its stored version loaded by Id. One question covers
		/// the whole batch, asked when any type loses the item or system flag; declining sets
		/// Cancel.
		/// </summary>
		private void BeforeClassificationTypeEdited(IEnumerable<ClassificationType> types, OperationInfo info)
		{
			var classificationMapper = mapperBuilderFactory.Get<ClassificationType>();
			var shouldAsk = false;
			foreach (var type in types)
			{
				var original = classificationMapper.GetItem(type.Id);
				if ((original.IsItemClassification && !type.IsItemClassification) ||
					(original.IsSystemClassification && !type.IsSystemClassification))
				{
					shouldAsk = true;
				}
			}

			if (shouldAsk && !AskForBool(Languages.Language.GetLang("LANG_CLASSIFICATION_TYPE_CHANGED")))
			{
				info.Cancel = true;
			}
		}

		private void AfterClassificationTypeEdited(IEnumerable<ClassificationType> types)
		{
			foreach (var type in types)
			{
				// Runs for every edited type whose flag is off, even when it was already off. A
				// type with IsItemClassification false loses all rows in
				// article_level_classification and article_classification for its id.
				if (!type.IsItemClassification)
				{
					executer.ExecuteNonQuery(
						"DELETE FROM article_level_classification WHERE type_id = :type_id; DELETE FROM article_classification WHERE classification_type_id = :type_id",
						new ParamDictionary {{"type_id", type.Id}});
				}

				if (!type.IsSystemClassification)
				{
					executer.ExecuteNonQuery("DELETE FROM system_classification WHERE classification_type_id = :classification_type_id",
						new ParamDictionary { { "classification_type_id", type.Id } });
				}
			}
		}
	}
}
