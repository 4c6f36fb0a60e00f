using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// Keeps a navigation tab's item selection across a reload or a tab switch: PreserveSelection
    /// remembers the scope's selected TItems, RestoreSelection hands them back to the tab's tree,
    /// or selects the tab's root when nothing is remembered; ClearSelection forgets them.
    /// </summary>
    public class SelectionPreserver<TRootNode, TItem>
        where TRootNode : class
        where TItem : class
    {
        private readonly Mediator scope;
        private readonly Action selectRoot;
        private readonly Action<IList<TItem>> selectItems;
        private IList<TItem> preserved = new List<TItem>();

        public SelectionPreserver(Mediator scope, Action selectRoot, Action<IList<TItem>> selectItems)
        {
            this.scope = scope;
            this.selectRoot = selectRoot;
            this.selectItems = selectItems;
        }

        public void PreserveSelection()
        {
            preserved = scope.For<TItem>().Selection.Get().ToList();
        }

        public void ClearSelection()
        {
            preserved = new List<TItem>();
        }

        public void RestoreSelection()
        {
            if (preserved.Any())
            {
                selectItems(preserved);
            }
            else
            {
                selectRoot();
            }
        }
    }
}
