/*
 * Tree item contract: children as a collection view, selection and expansion state, a background
 * brush and expander visibility. The generic form adds a covariant Model.
 */
using System.ComponentModel;
using System.Security;
using System.Windows.Media;

namespace Frontend.Controls.WPF.BasicTreeView
{
    public interface ITreeItemViewModel<out TModel> : ITreeItemViewModel
    {
        TModel Model { get; }
    }

    public interface ITreeItemViewModel
    {
        ICollectionView Children { get; }
        bool IsSelected { get; set; }
        bool IsExpanded { get; set; }
        Brush BackgroundBrush { get; }
        bool ShowExpander { get; }
    }
}
