using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Desktop.Common.Search
{
    /// <summary>
    /// Configurations can be used to control the behavior of the search-view.
    /// If there is no configuration for a specific type, the default configuration is loaded. 
    /// </summary>
    public class SearchConfiguration<TEntity>
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Stores every argument as given, with no null checks; a null searchFilterFactoryOverride
        /// leaves SearchFilterFactory null.
        /// </summary>
        public SearchConfiguration(Action<IColumnBuilder<TEntity>> setDefaultColumnsAction, Expression<Func<TEntity, object>> setSortExpression, IEnumerable<DbAttributeDefinition> additionalDbAttributeDefinitionsToLoad, AllowMultiSelect allowMultiSelect, Func<string, DbFilter> searchFilterFactoryOverride)
        {
            this.SetDefaultColumnsAction = setDefaultColumnsAction;
            this.SetSortExpression = setSortExpression;
            this.AdditionalDbAttributeDefinitionsToLoad = additionalDbAttributeDefinitionsToLoad;
            this.SearchFilterFactory = searchFilterFactoryOverride;
            this.AllowMultiSelect = allowMultiSelect;
        }

        /// <summary>
        /// Shorthand that always allows multi-selection and sets no custom filter factory. Note the
        /// argument order differs from the full constructor: attributes come before the sort
        /// expression.
        /// </summary>
        public SearchConfiguration(Action<IColumnBuilder<TEntity>> setDefaultColumnsAction, IEnumerable<DbAttributeDefinition> additionalDbAttributeDefinitionsToLoad, Expression<Func<TEntity, object>> setSortExpression)
            : this(setDefaultColumnsAction, setSortExpression, additionalDbAttributeDefinitionsToLoad, AllowMultiSelect.Yes, null)
        { }

        /// <summary>
        /// Applied to a column builder to set the default result columns for this item type.
        /// </summary>
        public Action<IColumnBuilder<TEntity>> SetDefaultColumnsAction { get; }

        /// <summary>
        /// Sort order of the results, given as a property selector returning object.
        /// </summary>
        public Expression<Func<TEntity, object>> SetSortExpression { get; }

        /// <summary>
        /// Attributes loaded beyond those the result columns already need.
        /// </summary>
        public IEnumerable<DbAttributeDefinition> AdditionalDbAttributeDefinitionsToLoad { get; }

        /// <summary>
        /// Flag if multiple items may be selected.
        /// </summary>
        public AllowMultiSelect AllowMultiSelect { get; }
        
        /// <summary>
        /// Optionaler Filter-Factory, falls
        /// der SearchFilter nicht aus der Ladekonfiguration heraus generiert werden soll.
        /// </summary>
        public Func<string, DbFilter> SearchFilterFactory { get; }
    }
}
