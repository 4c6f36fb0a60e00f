/*
 * Shows article groups from the current external data source as a hidable navigation pane. The
 * tree starts empty. Each update loads the groups on a BackgroundWorker. When the worker
 * completes, the handler replaces the tree source with a root labelled by the root node's name,
 * sets the title and restores the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Desktop.Common.Navigation;
using Frontend.Controls.WPF.TreeView;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Language;
using SYVARO.Navigation;
using Integration.Concepts.ExternalDataSources.ArticleLevels;

namespace SYVARO.Navigation.Ifc
{
    /// <summary>
    /// Holds only the name used as the pane's root label and selection title.
    /// </summary>
    public class IfcItemTypeGroupRootNode
    {
        public IfcItemTypeGroupRootNode(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class IfcNavigationPaneViewModel : HidableNavigationPaneViewModelBase<IfcItemTypeGroupRootNode, IExternalArticleLevel, ClassificationPaneView>
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public override Type EntityType { get { return typeof (IExternalItem); } }

        protected sealed override string PaneName
        {
            get { return Language.GetLang("LANG_IFC"); }
        }

        protected override void OnUpdateTreeViewSource()
        {
            var externalDataSource = externalDataSourceRegistry.GetCurrent();
            // With no current external data source the update stops, and the tree keeps its
            // previous source.
            if (externalDataSource == null)
            {
                return;
            }

            // GetArticleGroups runs off the calling thread; when started from the UI thread,
            // RunWorkerCompleted is raised back on it, so the handler can replace the tree. Each
            // update starts its own worker, so when updates overlap, the last one to finish sets
            // the source.
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) => args.Result = externalDataSource.GetArticleGroups();
            worker.RunWorkerCompleted += OnLoadingArticlegroupsCompleted;
            worker.RunWorkerAsync();
        }

        protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            // Starts with no items and with virtualization on; the items arrive later in
            // OnLoadingArticlegroupsCompleted.
            return new TreeViewWidgetViewModel(new TreeViewWidgetView(), 
                                                new List<ITreeItemViewModel>(), 
                                                UseVirtualization.Yes);
        }

        private void SetSelectionOnFirstEntry()
        {
            var root = TreeView.Source.First(tvi => tvi.Item.GetType() == typeof(RootModel)).Item;
            TreeView.Selection = new List<RootModel>()
                                                 {
                                                     (RootModel)root
                                                 };
        }

        private void OnSelectionChanged( IList<IExternalArticleLevel> selectedItems)
        {
            TreeView.Selection = selectedItems;
        }

        private void OnLoadingArticlegroupsCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // If GetArticleGroups threw, the error is traced and the tree is left as it is.
            if (args.Error != null)
            {
                System.Diagnostics.Trace.TraceError(args.Error.ToString());
                return;
            }
            var groups = (IEnumerable<IExternalArticleLevel>)args.Result;
            // The child items are passed as a factory over the loaded groups, and each is labelled
            // by its Name.
            TreeView.Source = RootTreeItemViewModel.Create(RootNode.Name, () => groups.ToTreeView().WithLabel(treeItem => treeItem.Name));

            Title.SelectionTitle = RootNode.Name;
            RestoreSelection();
        }
    }
}
