namespace Desktop.Common.CommonDialogs
{
    /// <summary>
    /// The content of the hierarchy picker: the tree of SelectSingleEntityInHierarchyViewModel, OK and Cancel.
    /// </summary>
    public partial class SelectSingleEntityInHierarchyView
    {
        public SelectSingleEntityInHierarchyView()
        {
            InitializeComponent();
        }
    }
}
