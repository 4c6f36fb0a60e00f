/*
 * Collects multi-select dialog settings through chained calls and turns them into a
 * MultiSelectDialogConfiguration. The constructor takes the fixed parts: title, OK callback,
 * default selection and right-side list setup. Each With method records one optional part and
 * returns the same builder, and the selector methods also OR a flag into SelectorTypes. Build runs
 * last: it refuses to proceed until at least one selector flag is set, then passes every recorded
 * value to the configuration constructor, with null for any value that was never set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Search;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public abstract class MultiSelectConfigurationBuilderBase<TEntity, TConfigType> where TEntity : DbParametricItem, new() where TConfigType : MultiSelectDialogConfiguration<TEntity>
    {
        protected MultiSelectConfigurationBuilderBase(string title, Action<IEnumerable<TEntity>> onOkCallback, IEnumerable<TEntity> defaultSelection, RightSideConfiguration<TEntity> rightSideConfiguration)
        {
            Title = title;
            OnOkCallback = onOkCallback;
            DefaultSelection = defaultSelection;
            RightHandSideConfiguration = rightSideConfiguration;
        }

        protected string Title { get; }
        protected Action<IEnumerable<TEntity>> OnOkCallback { get; }
        protected IEnumerable<TEntity> DefaultSelection { get; }
        protected RightSideConfiguration<TEntity> RightHandSideConfiguration { get; }

        /// <summary>
        /// Flags accumulate by OR, so calls combine; for example, WithFlatListSelector followed by
        /// WithSearch yields FlatList | Search.
        /// </summary>
        protected SelectorTypes SelectorTypes { get; private set; }
        protected Type TreeViewType { get; private set; }
        protected FlatListSelectorConfiguration<TEntity> FlatSelectorConfiguration { get; private set; }
        protected SearchConfiguration<TEntity> SearchConfiguration { get; private set; }
        protected IList<DbAttributeDefinition> AttributeDefinitions { get; private set; }
        protected DbSelectAttributeDefinition LeafNodeCountDefinition { get; set; }
        protected DbFilter LeafNodeFilter { get; set; }
        protected Mediator Mediator { get; private set; }
        
        /// <summary>
        /// Calling this or the DbParametricItem variant again keeps the TreeView flag but replaces
        /// TreeViewType with the newer type. Mediator stays null unless the other variant is used.
        /// </summary>
        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> WithHierarchicalSelector<TTreeViewType>() where TTreeViewType : LazyTreeViewViewModel<LazyTreeViewConfiguration>
        {
            SelectorTypes |= SelectorTypes.TreeView;
            TreeViewType = typeof(TTreeViewType);
            return this;
        }
        
        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> WithDbParametricItemHierarchicalSelector<TTreeViewType>(Mediator mediator) where TTreeViewType : LazyTreeViewViewModel<DbParametricItemTreeViewConfig>
        {
            Mediator = mediator;
            SelectorTypes |= SelectorTypes.TreeView;
            TreeViewType = typeof(TTreeViewType);
            return this;
        }

        /// <summary>
        /// Copies the definitions into a list at call time, so later changes to the source are not
        /// seen; a null argument throws from ToList.
        /// </summary>
        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> AlwaysLoadAttributes(IEnumerable<DbAttributeDefinition> attributeDefinitions)
        {
            AttributeDefinitions = attributeDefinitions.ToList();
            return this;
        }

        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> WithFlatListSelector(FlatListSelectorConfiguration<TEntity> configuration)
        {
            SelectorTypes |= SelectorTypes.FlatList;
            FlatSelectorConfiguration = configuration;
            return this;

        }

        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> WithSearch(SearchConfiguration<TEntity> searchConfiguration)
        {
            SelectorTypes |= SelectorTypes.Search;
            SearchConfiguration = searchConfiguration;
            return this;
        }

        /// <summary>
        /// Neither this nor WithCountDefinition sets a selector flag, so on their own they do not
        /// satisfy Build.
        /// </summary>
        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> WithLeafNodeFilter(DbFilter filter)
        {
            LeafNodeFilter = filter;
            return this;
        }

        public MultiSelectConfigurationBuilderBase<TEntity, TConfigType> WithCountDefinition(DbSelectAttributeDefinition countDefinition)
        {
            LeafNodeCountDefinition = countDefinition;
            return this;
        }

        /// <summary>
        /// Throws InvalidOperationException when no selector method was called. The cast to
        /// TConfigType succeeds only when TConfigType is
        /// MultiSelectDialogConfiguration&lt;TEntity&gt; itself, as in
        /// MultiSelectConfigurationBuilder.
        /// </summary>
        public virtual TConfigType Build()
        {
            if (SelectorTypes == 0)
            {
                throw new InvalidOperationException("Configuration incomplete - must set at least one type of selector");
            }

            return (TConfigType)new MultiSelectDialogConfiguration<TEntity>(Title, FlatSelectorConfiguration, AttributeDefinitions, RightHandSideConfiguration, SearchConfiguration, TreeViewType, OnOkCallback, DefaultSelection, LeafNodeCountDefinition, LeafNodeFilter, Mediator);
        }
    }
}
