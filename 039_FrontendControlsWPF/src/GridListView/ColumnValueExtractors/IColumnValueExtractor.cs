/*
 * Contract for reading a cell value by calling a named method, with a parameter, on an object.
 */
namespace Frontend.Controls.WPF.GridListView.ColumnValueExtractors
{
    public interface IColumnValueExtractor
    {
        #region METHODS

        object GetValue(object @object, string methodName, object parameter);

        #endregion
    }
}
