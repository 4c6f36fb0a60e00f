/*
 * Extends the flat list settings with a search-term-to-filter function and a context filter.
 * MultiSelectDialogFactory reads both when it builds the left-side list.
 */
using System;
using System.Linq.Expressions;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class FlatListSelectorConfiguration<TEntity> : FlatListConfiguration<TEntity> where TEntity : DbParametricItem, new()
    {
        public FlatListSelectorConfiguration(
            Action<IColumnBuilder<TEntity>> setDefaultColumnsAction,
            Func<string, DbFilter> setSearchFilterFunc,
            Expression<Func<TEntity, object>> setSortExpression
            ) : base(setDefaultColumnsAction, setSortExpression)
        {
            SetSearchFilter = setSearchFilterFunc;
        }

        public Func<string, DbFilter> SetSearchFilter { get; }
        /// <summary>
        /// Mutable and not a constructor argument, so it stays null unless a caller assigns it
        /// before the dialog is built.
        /// </summary>
        public DbFilter Filter { get; set; }
    }
}
