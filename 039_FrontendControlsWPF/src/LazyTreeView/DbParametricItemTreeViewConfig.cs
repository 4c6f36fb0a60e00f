using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Settings of a lazy tree over database items: the perspective's mediator, the filter that narrows the
    /// leaves under each node, the attribute that counts them (the factory's fallback when unset) and the
    /// items the tree is not to show.
    /// </summary>
    public class DbParametricItemTreeViewConfig : LazyTreeViewConfiguration
    {
        public Mediator Mediator { get; set; }

        public DbFilter LeafNodeFilter { get; set; }

        public DbAttributeDefinition LeafCountAttributeDefinition { get; set; }

        public List<DbParametricItem> InvisibleItems { get; } = new List<DbParametricItem>();
    }
}
