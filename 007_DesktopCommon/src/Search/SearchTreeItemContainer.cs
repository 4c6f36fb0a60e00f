/*
 * Wraps either a tree node or an entity, depending on which constructor is used, so both kinds can
 * sit in one tree list. Model returns whichever one was given.
 */
namespace Desktop.Common.Search
{
    using Infrastructure.ORM;

    public class SearchTreeItemContainer<TTree, TEntity>
        where TTree : DbParametricItem
        where TEntity : DbParametricItem
    {
        private readonly TTree treeInstance;
        private readonly TEntity entityInstance;

        public SearchTreeItemContainer(TTree treeInstance)
        {
            this.treeInstance = treeInstance;
        }

        public SearchTreeItemContainer(TEntity entityInstance)
        {
            this.entityInstance = entityInstance;
        }

        /// <summary>
        /// A non-null tree instance takes precedence; if both are null, Model is null.
        /// </summary>
        public DbParametricItem Model => treeInstance != null ? (DbParametricItem) treeInstance : entityInstance;
    }
}
