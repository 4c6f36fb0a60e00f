/*
 * Abstract base for report tree nodes that adds a context menu, built by the injected factory, to
 * the generic tree item, plus abstract hooks for root status, parent tests, refreshing from a
 * model item and matching other nodes.
 */
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Frontend.Controls.WPF.BasicTreeView;
using Infrastructure.ORM;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Desktop.Reports.ReportViewModels
{
    public abstract class ReportTreeItemViewModel : TreeItemViewModel
    {
        private IReportContextMenuCommandFactory ContextMenuFactory { get; }
        protected ReportTreeItemViewModel(IReportContextMenuCommandFactory contextMenuFactory)
        {
            ContextMenuFactory = contextMenuFactory;
        }

        /// <summary>
        /// Reads false and ignores assignments unless a subclass overrides it.
        /// </summary>
        public virtual bool RenameMode
        {
            get => false;
            set { }
        }

        public abstract bool IsRoot
        {
            get;
        }

        /// <summary>
        /// Rebuilt on each read by passing this node to the factory.
        /// </summary>
        public IEnumerable<MenuItem> ContextMenuCommands => ContextMenuFactory.GetContextMenu(this);

        public abstract bool IsParentOf(object parametricItem);

        public abstract void Refresh(DbParametricItem item);

        public virtual string HelpText { get; } = string.Empty;

        public abstract bool ContainsMatchingItem(ReportTreeItemViewModel treeItemVm);
    }
}
