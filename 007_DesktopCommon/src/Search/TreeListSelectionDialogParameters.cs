using System;
using System.Collections.Generic;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Lists;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Search
{
    /// <summary>
    /// What a tree-and-list selection dialog shows: the tree of TTree (Parents), the list of
    /// TEntity (Children), the leaves (entities) under a tree node, the count shown on a node and
    /// whether the tree can be searched. Set fluently by the dialog services.
    /// </summary>
    public class TreeListSelectionDialogParameters<TTree, TEntity>
        where TTree : DbParametricItem, new()
        where TEntity : DbParametricItem, new()
    {
        public TreeListSelectionDialogParameters(ISqlExecuter sqlExecuter, IProject project)
        {
            var builderFactory = new DbItemBuilderFactory(sqlExecuter, project, DbItemMapperFactory.Instance);
            Parents = new TreeParameters<TTree>(builderFactory);
            Children = new ListParameters<TEntity>(builderFactory);
            // Without Leaves a node has no entities, and its count is that of its leaves.
            LeavesFilterFunc = x => new List<TEntity>();
            CountFunc = x => LeavesFilterFunc(x).Count;
            HasSearch = true;
            DialogTitle = string.Empty;
        }

        public TreeParameters<TTree> Parents { get; }

        public ListParameters<TEntity> Children { get; }

        public Func<TTree, IList<TEntity>> LeavesFilterFunc { get; private set; }

        public Func<TTree, int> CountFunc { get; private set; }

        public bool HasSearch { get; private set; }

        /// <summary>
        /// Only the list is shown, without the tree.
        /// </summary>
        public bool ListOnly { get; private set; }

        public string DialogTitle { get; private set; }

        /// <summary>
        /// The runtime attribute that counts a tree node's leaves (tree factories configured from
        /// these parameters hide nodes without leaves).
        /// </summary>
        public AttributeDefinition LeafCountAttribute { get; set; }

        /// <summary>
        /// Narrows the leaves of every node.
        /// </summary>
        public DbFilter LeafFilter { get; set; }

        public TreeListSelectionDialogParameters<TTree, TEntity> Leaves(Func<TTree, IList<TEntity>> leavesFilterFunc)
        {
            LeavesFilterFunc = leavesFilterFunc;
            return this;
        }

        public TreeListSelectionDialogParameters<TTree, TEntity> ChildrenCount(Func<TTree, int> countFunc)
        {
            CountFunc = countFunc;
            return this;
        }

        public TreeListSelectionDialogParameters<TTree, TEntity> NoSearch()
        {
            HasSearch = false;
            return this;
        }

        public TreeListSelectionDialogParameters<TTree, TEntity> ShowListOnly()
        {
            ListOnly = true;
            return this;
        }

        public TreeListSelectionDialogParameters<TTree, TEntity> SetDialogTitle(string title)
        {
            DialogTitle = title;
            return this;
        }
    }
}
