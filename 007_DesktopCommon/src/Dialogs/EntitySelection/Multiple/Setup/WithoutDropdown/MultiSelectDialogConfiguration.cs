/*
 * Get-only bundle of what MultiSelectDialogFactory needs to assemble a multi-select dialog. It
 * holds the left-side selectors (flat list, tree view type, search), the right-side list setup,
 * attributes to load, the leaf node filter and count definition for trees, the mediator, the
 * default selection and the OK callback. Values are stored as given with no null checks. The
 * factory decides which selectors to create from which values are null.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Search;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{

    public class MultiSelectDialogConfiguration<TEntity> : ReportDialogConfiguration where TEntity : DbParametricItem, new()
    {

        public MultiSelectDialogConfiguration(
            string title,
            FlatListSelectorConfiguration<TEntity> flatListConfiguration, 
            IList<DbAttributeDefinition> dbAttributeDefinitions, 
            RightSideConfiguration<TEntity> rightSideConfiguration, 
            SearchConfiguration<TEntity> searchConfiguration, 
            Type treeViewModelType,
            Action<IEnumerable<TEntity>> onOkCallback, 
            IEnumerable<TEntity> defaultSelection, 
            DbSelectAttributeDefinition countDefinition, 
            DbFilter leafNodeFilter,
            Mediator scope
            ) : base(title)
        {
            FlatListConfiguration = flatListConfiguration;
            DbAttributeDefinitions = dbAttributeDefinitions;
            OnOkCallback = onOkCallback;
            DefaultSelection = defaultSelection;
            CountDefinition = countDefinition;
            LeafNodeFilter = leafNodeFilter;
            // The mediator arrives under the name scope; the factory hands it to a
            // DbParametricItem tree view config as its Mediator.
            Scope = scope;
            RightSideConfiguration = rightSideConfiguration;
            SearchConfiguration = searchConfiguration;
            TreeViewModelType = treeViewModelType;
        }

        public RightSideConfiguration<TEntity> RightSideConfiguration { get; }
        public FlatListSelectorConfiguration<TEntity> FlatListConfiguration { get; }

        public SearchConfiguration<TEntity> SearchConfiguration { get; }

        public IList<DbAttributeDefinition> DbAttributeDefinitions { get; }
        public Action<IEnumerable<TEntity>> OnOkCallback { get; }
        /// <summary>
        /// The factory passes these items to the view model, to the flat list as its default
        /// selection, and to a DbParametricItem tree as invisible items.
        /// </summary>
        public IEnumerable<TEntity> DefaultSelection { get; }
        public DbSelectAttributeDefinition CountDefinition { get; }
        public DbFilter LeafNodeFilter { get; }
        public Type TreeViewModelType { get; }
        public Mediator Scope { get; }
    }
}
