/*
 * View model for a lazily loaded tree with classification types as roots and classification
 * entries beneath them, built by the injected factory.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.TreeView;


namespace Desktop.Common.LazyTreeViews
{
   public class ClassificationTreeViewModel : LazyDbParametricItemTreeViewModel<ClassificationType, ClassificationEntry, DbParametricItemTreeViewConfig>
   {
      public ClassificationTreeViewModel(IClassificationTreeViewItemFactory factory, IContextMenuItemsProvider contextMenuItemsProvider) : base(factory, contextMenuItemsProvider)
      {
      }

      protected override IList<string> GetParentIdsRecursive(ClassificationEntry item)
      {
         // Returns a new empty list, so no ancestor chain is computed for entries.
         return Enumerable.Empty<string>().ToList();
      }
   }
}
