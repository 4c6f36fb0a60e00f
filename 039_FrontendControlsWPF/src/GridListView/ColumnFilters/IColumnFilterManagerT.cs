namespace Frontend.Controls.WPF.GridListView.ColumnFilters {
    using global::Infrastructure.ORM;

    /// <summary>
    /// The column filters of a list of TItem (the members are those of IColumnFilterManager).
    /// </summary>
    public interface IColumnFilterManager<TItem> : IColumnFilterManager where TItem : DbParametricItem {
    }
}
