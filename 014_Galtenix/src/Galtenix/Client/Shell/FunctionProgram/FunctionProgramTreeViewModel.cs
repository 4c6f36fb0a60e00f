/*
 * Builds and drives the room-level tree of the function program screen and forwards the tree's
 * selection to its owner view model. Setup creates the tree widget with an empty source, and
 * ReloadData then loads all room levels through the builder via the async helper. The result
 * becomes a root node named after the project, with nested levels under it. When the tree reports
 * a new source, selection handling is attached and the root is selected. Every selection change is
 * then queued on the dispatcher to Owner, so Owner must be set before data is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Galtenix.Client.Shell.FunctionProgram
{
    internal class FunctionProgramTreeViewModel : ViewModelBase<Desktop.Common.Views.TreeView>
    {
        private readonly ProjectEntity rootNode;
        private readonly IAsyncHelper asyncHelper;
        private readonly RoomLevelMapperBuilder builder;

        private TreeViewWidgetViewModel tree;

        public FunctionProgramTreeViewModel(Desktop.Common.Views.TreeView view, ProjectEntity rootNode, IAsyncHelper asyncHelper, RoomLevelMapperBuilder builder) : base(view)
        {
            this.rootNode = rootNode;
            this.asyncHelper = asyncHelper;
            this.builder = builder;
        }

        public FunctionProgramViewModel Owner { get; set; }

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Reads TreeView.Selection, so Setup must have run first; any selected ProjectEntity makes
        /// this true.
        /// </summary>
        public bool IsItemOfTypeRootNodeInSelection => TreeView.Selection.Any(x => x is ProjectEntity);

        public TreeViewWidgetViewModel TreeView
        {
            get { return tree; }
            private set
            {
                // Assigning the same instance again skips resubscribing and the change
                // notification.
                if (tree == value)
                {
                    return;
                }

                // Detaching from the old tree stops it from raising OnSourceChanged later. The
                // null check covers the first assignment, when no tree exists yet.
                tree?.SourceChanged.RemoveHandler(OnSourceChanged);

                tree = value;

                // The new value must not be null, because the subscription dereferences it.
                tree.SourceChanged += OnSourceChanged;

                Notify(() => TreeView);
            }
        }

        public void ReloadData()
        {
            // Stays false until the tree reports its new source in OnSourceChanged.
            IsLoaded = false;

            OnUpdateTreeViewSource();
        }

        public void Setup()
        {
            // Must run before ReloadData, since the load's completion writes to TreeView.Source.
            TreeView = new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), UseVirtualization.Yes);
        }

        private void OnUpdateTreeViewSource()
        {
            // Shared by both delegates: the first assigns the list from the builder, and the
            // second builds the tree from it.
            IList<RoomLevel> levels = new List<RoomLevel>();

            asyncHelper.Async(View,
                () => levels = builder.Get().AsList(),
                () =>
                {
                    Func<RoomLevel, string> descriptionFunc = x => x.NameAndNumber;
                    // Case-insensitive match on the current culture. A null Name yields null
                    // instead of false.
                    Func<RoomLevel, string, bool?> searchFunc = (x, term) => x.Name?.Contains(term, StringComparison.CurrentCultureIgnoreCase);

                    // Top-level items are the levels with no ParentId. Each node's children are
                    // the levels whose ParentId equals its Id, sorted by Number at every depth.
                    // Example: A (Id 1, no parent, Number 2), B (Id 2, no parent, Number 1) and C
                    // (Id 3, ParentId 1) give root → B, A, and C under A.
                    var treeViewSource = RootTreeItemViewModel.Create<RoomLevel>(rootNode.Name, () => levels
                                                                                    .Where(x => !x.ParentId.HasValue)
                                                                                    .OrderBy(x => x.Number)
                                                                                    .ToTreeView()
                                                                                    .SearchBy(searchFunc)
                                                                                    .WithLabel(descriptionFunc)
                                                                                    .RecursiveChildren(x => levels
                                                                                        .Where(l => l.ParentId == x.Id)
                                                                                        .OrderBy(y => y.Number)
                                                                                        .ToTreeView()
                                                                                        .WithLabel(descriptionFunc)
                                                                                        .SearchBy(searchFunc))).ToList();

                    TreeView.Source = treeViewSource;
                });
        }

        private void OnSelectionChanged(IEnumerable<object> selectedObjects)
        {
            // A null result matches neither type test below, so nothing is forwarded.
            object selection = selectedObjects.OnlyOrDefault();

            if (selection is RootModel || selection is ProjectEntity)
            {
                // BeginInvoke queues the call on the current thread's dispatcher, so Owner hears
                // of the change after this handler returns, not inside it.
                VoidDelegate del = () => Owner.OnProjectSelectionChanged(rootNode);
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(del);
                return;
            }

            // Selections of any other type are ignored.
            if (selection is RoomLevel)
            {
                VoidDelegate del = () => Owner.OnRoomLevelSelectionChanged((RoomLevel)selection);
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(del);
            }
        }

        private void OnSourceChanged()
        {
            IsLoaded = true;

            // Selection handling starts only once a source has arrived.
            // Removed first, so a repeated source change does not subscribe the handler twice.
            tree.SelectionChanged.RemoveHandler(OnSelectionChanged);
            tree.SelectionChanged += OnSelectionChanged;

            // Each new source resets the selection to the root sentinel. The direct call below
            // then pushes the whole-project view to Owner.
            TreeView.Selection = new List<RootModel>() { RootModel.Instance };

            OnSelectionChanged(new List<object>() { RootModel.Instance });
        }

        /// <summary>
        /// Dispatcher.BeginInvoke takes a plain Delegate, so the lambdas need this concrete
        /// delegate type before they can be passed to it.
        /// </summary>
        public delegate void VoidDelegate();
    }
}
