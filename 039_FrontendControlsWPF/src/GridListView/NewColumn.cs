namespace Frontend.Controls.WPF.GridListView
{
    using Telerik.Windows.Controls;

    /// <summary>
    /// Subclassed DataGridColumn in order to try to make the grid column use our sorter instead of their sorter
    /// </summary>
    public class NewColumn : Column
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the data format.
        /// </summary>
        /// <value>The data format.</value>
        public ListViewColumnDataFormat DataFormat { get; set; }

        /// <summary>
        /// Gets or sets the include option.
        /// </summary>
        /// <value>The include option.</value>
        public ListViewColumnIncludeOption IncludeOption { get; set; }
    }
}
