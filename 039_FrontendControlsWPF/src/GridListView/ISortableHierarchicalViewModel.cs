/*
 * Row in a sortable tree. The self-referencing type parameter makes Parent return the same
 * concrete type, and UniqueRowId identifies the row.
 */
namespace Frontend.Controls.WPF.GridListView
{
    #region USING

    #endregion

    public interface ISortableHierarchicalViewModel<out TVm> where TVm : ISortableHierarchicalViewModel<TVm>
    {
        #region PROPERTIES

        bool HasParent { get; }

        TVm Parent { get; }
        string UniqueRowId { get; }

        #endregion
    }
}
