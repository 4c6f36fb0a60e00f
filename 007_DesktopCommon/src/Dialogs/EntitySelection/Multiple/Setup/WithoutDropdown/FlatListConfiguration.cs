/*
 * Holds the two settings a flat list shares: a callback that fills a column builder with the
 * default columns, and the expression used to sort rows. Both are fixed at construction.
 */
using System;
using System.Linq.Expressions;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{

    public abstract class FlatListConfiguration<TEntity> where TEntity : DbParametricItem, new()
    {

        /// <summary>
        /// Neither argument is checked for null; each is stored exactly as passed.
        /// </summary>
        protected FlatListConfiguration(Action<IColumnBuilder<TEntity>> setDefaultColumnsAction, Expression<Func<TEntity, object>> setSortExpression)
        {
            SetDefaultColumnsAction = setDefaultColumnsAction;
            SetSortExpression = setSortExpression;
        }

        public Action<IColumnBuilder<TEntity>> SetDefaultColumnsAction { get; }
        public Expression<Func<TEntity, object>> SetSortExpression { get; }
    }
}
