using Frontend.Controls.WPF.TreeView;

namespace Desktop.Common.Classification
{
    /// <summary>
    /// The context menu of a classification tree (the classification tree widget takes it).
    /// </summary>
    public interface IClassificationTreeContextMenuItemsProvider : IContextMenuItemsProvider
    {
    }
}
