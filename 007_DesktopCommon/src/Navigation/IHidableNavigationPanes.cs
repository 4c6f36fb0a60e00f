using System.Collections.Generic;
using Desktop.Common.Panes;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// A navigation pane that its visibility rules can hide; PaneVisibilityChanged tells the
    /// navigation which pane to add or remove.
    /// </summary>
    public interface IHidableNavigationPaneViewModel : IPaneViewModel
    {
        bool IsVisible { get; }

        WeakEvent<ObjectVisibility, IPaneViewModel> PaneVisibilityChanged { get; set; }
    }

    /// <summary>
    /// The hidable navigation panes the program found.
    /// </summary>
    public interface IHidableNavigationPanes : IEnumerable<IHidableNavigationPaneViewModel>
    {
    }

    /// <summary>
    /// Drag and drop in the article level tree (levels and articles moved between levels).
    /// </summary>
    public interface IArticleLevelDragAndDropManager : IDragAndDropManager
    {
    }
}
