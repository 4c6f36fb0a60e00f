/*
 * Code-behind for a WPF tree view that turns the inner treeView control's selection, double-click
 * and context-menu events, plus a Ctrl+F key press, into weak events that listeners subscribe to.
 * The constructor creates all four weak events and then hooks the control's handlers. The
 * NotifyEvents flag, true by default, mutes only the selection-changed and double-click
 * notifications; context-menu and search notifications still fire.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Interaction logic for TreeViewWidgetView.xaml
    /// </summary>
    public partial class TreeViewWidgetView : ITreeViewWidgetView
    {
        /// <summary>
        /// Backing flag for NotifyEvents; while it is false, TreeViewSelectionChanged and
        /// TreeViewOnMouseDoubleClick return without firing.
        /// </summary>
        private bool notifyEvents = true;

        public TreeViewWidgetView()
        {
            InitializeComponent();
            SelectionChanged = new WeakEvent();
            ContextMenuOpeningWeakEvent = new WeakEvent<object>();
            ShowSearch = new WeakEvent<bool>();
            DoubleClick = new WeakEvent<object>();
            treeView.SelectedItemChanged += TreeViewSelectionChanged;
            treeView.MouseDoubleClick += TreeViewOnMouseDoubleClick;
            treeView.ContextMenuOpening += TreeViewOnContextMenuOpening;
        }

        public WeakEvent SelectionChanged { get; set; }

        public WeakEvent<object> ContextMenuOpeningWeakEvent { get; set; }

        public WeakEvent<bool> ShowSearch { get; set; }

        public WeakEvent<object> DoubleClick { get; set; }

        public bool NotifyEvents
        {
            get => notifyEvents;
            set => notifyEvents = value;
        }

        private void TreeViewOnContextMenuOpening(object sender, ContextMenuEventArgs contextMenuEventArgs)
        {
            object item = null;
            // Fires only when IdentifyDataContext reports a data context for the element under the
            // click, and it passes that context on. NotifyEvents has no effect here.
            if (TreeViewExtensions.IdentifyDataContext(contextMenuEventArgs.OriginalSource, out item))
            {
                ContextMenuOpeningWeakEvent.Fire(item);
            }
        }

        private void TreeViewSelectionChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (notifyEvents)
            {
                SelectionChanged.Fire();
            }
        }

        private void TreeViewWidgetView_OnKeyDown(object sender, KeyEventArgs e)
        {
            // The bitwise test lets Ctrl+F fire even when Shift or Alt is also held.
            if (e.Key == Key.F && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ShowSearch.Fire(true);
            }
        }

        private void TreeViewOnMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // A double-click on a TreeViewItem that is not selected is ignored. Listeners receive
            // the sender itself, not its data context.
            if (sender is TreeViewItem item && !item.IsSelected)
            {
                return;
            }

            if (notifyEvents)
            {
                DoubleClick.Fire(sender);
            }
        }
    }
}
