/*
 * Builds the IFC article navigation tab. When the tree source is refreshed, the current external
 * data source's article handler loads item groups on a background worker. The completion handler
 * then replaces the tree with one root item over those groups, sets the selection title and
 * restores the selection. The selection preserver set up in the constructor calls back into
 * SelectRootNode or SelectModelElements to apply the restored state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Desktop.Common;
using Desktop.Common.Classification.Views;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Panes;

using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;

namespace Desktop.Ifc.Articles
{
	public class ArticleIfcNavigationTabViewModel : HideableNavigationTabViewModelBase<IfcItemTypeGroupRootNode, IExternalArticleLevel, ClassificationTabView>
	{
		private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

		/// <summary>
		/// The tab shows the model's item groups under one root named like the tab, and only while a model is
		/// connected. A selection that cannot be restored falls back to the root.
		/// </summary>
		public ArticleIfcNavigationTabViewModel(Mediator scope, IExternalDataSourceRegistry externalDataSourceRegistry, IPerspectiveModule currentPerspective)
			: base(new ClassificationTabView(), scope, new IfcItemTypeGroupRootNode(Languages.Language.GetLang("LANG_IFC")), currentPerspective,
				new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) }))
		{
			this.externalDataSourceRegistry = externalDataSourceRegistry;
			// The two callbacks are the fallback to the root and the path that reselects saved
			// groups; both write TreeView.Selection.
			this.SelectionPreserver = new SelectionPreserver<IfcItemTypeGroupRootNode, IExternalArticleLevel>(scope, this.SelectRootNode, this.SelectModelElements);
		}

		public override Type EntityType => typeof(IExternalItem);

		protected sealed override String PaneName => Languages.Language.GetLang("LANG_IFC");

		protected override void OnUpdateTreeViewSource()
		{
			IExternalArticleHandler handler =
				this.externalDataSourceRegistry
					.GetCurrent()
					?.GetObjectHandler<Domain.Article, IExternalArticle>() as IExternalArticleHandler;

			// If there is no current data source, or its handler is not an
			// IExternalArticleHandler, the existing tree is left untouched.
			if (handler == null)
			{
				return;
			}
			BackgroundWorker worker = new BackgroundWorker();
			// Loading runs off the calling thread; when started from the WPF UI thread,
			// RunWorkerCompleted comes back on that thread, so the tree is updated there.
			worker.DoWork += (sender, args) =>
			{
				args.Result = handler.GetArticleGroups();
			};
			worker.RunWorkerCompleted += (sender, args) =>
			{
				// If GetArticleGroups threw, the error is traced and the tree is left as it is.
				if (args.Error != null)
				{
					System.Diagnostics.Trace.TraceError(args.Error.ToString());
					return;
				}
				IEnumerable<IExternalArticleLevel> groups = (IEnumerable<IExternalArticleLevel>)args.Result;

				this.TreeView.Source =
					RootTreeItemViewModel.Create(
						this.RootNode.Name,
						() => groups.ToTreeView().WithLabel((treeItem) => treeItem.Name));
				this.Title.SelectionTitle = this.RootNode.Name;

				// Runs after Source is replaced, so the selection is restored against the new
				// items.
				this.RestoreSelection();
			};

			worker.RunWorkerAsync();
		}

		protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
		{
			return new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), UseVirtualization.Yes);
		}

		private void SelectRootNode()
		{
			// First throws if the source holds no RootModel item, so this needs a tree built by
			// OnUpdateTreeViewSource.
			RootModel rootNode =
				(RootModel)this.TreeView.Source.First(tvi => tvi.Item is RootModel).Item;

			this.TreeView.Selection = new List<RootModel> { rootNode };
		}

		private void SelectModelElements(IList<IExternalArticleLevel> selectedItems)
		{
			this.TreeView.Selection = selectedItems;
		}
	}
}
