/*
 * Configures the right-hand list of the selection dialogs by passing the default-column action and
 * sort expression straight to FlatListConfiguration; it adds no members of its own.
 */
using System;
using System.Linq.Expressions;
using Infrastructure.ORM;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class RightSideConfiguration<TEntity> : FlatListConfiguration<TEntity>
        where TEntity : DbParametricItem, new()
    {
        public RightSideConfiguration(Action<IColumnBuilder<TEntity>> setDefaultColumnsAction,
            Expression<Func<TEntity, object>> setSortExpression)
            : base(setDefaultColumnsAction, setSortExpression)
        {
        }
    }
}
