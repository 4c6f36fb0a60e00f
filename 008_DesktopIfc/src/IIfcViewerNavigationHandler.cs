namespace Desktop.Ifc
{
    using System.Collections.Generic;
    using System.Drawing;

    using static Integration.IfcViewer.EvrevelViewerForm;

    /// <summary>
    /// The Ifc viewer navigation handler interface.
    /// </summary>
    public interface IIfcViewerNavigationHandler
    {
        /// <summary>
        /// The viewer ready.
        /// </summary>
        event ViewerReadyHandler ViewerReady;

        /// <summary>
        /// Gets the current view type.
        /// </summary>
        IfcViewerNavigationHandler.ViewType CurrentViewType { get; }

        /// <summary>
        /// Gets or sets a value indicating whether is isolated.
        /// </summary>
        bool Isolate { get; set; }

        /// <summary>
        /// Gets the marked objects.
        /// </summary>
        Dictionary<string, Color> MarkedObjects { get; }

        /// <summary>
        /// Gets a value indicating whether the spaces are hidden.
        /// </summary>
        bool SpacesHidden { get; }

        /// <summary>
        /// Clears the highlighted and colored objects.
        /// </summary>
        void ClearHighlightedAndColoredObjects();

        /// <summary>
        /// Colors the objects.
        /// </summary>
        /// <param name="color">
        /// The color.
        /// </param>
        /// <param name="guids">
        /// The guids.
        /// </param>
        void ColorObjects(Color color, IEnumerable<string> guids);

        /// <summary>
        /// The re color objects.
        /// </summary>
        void ReColorObjects();

        /// <summary>
        /// Resets the view with the specified ResetViewType.
        /// </summary>
        /// <param name="resetViewType">
        /// The reset view type.
        /// </param>
        void Reset(IfcViewerNavigationHandler.ViewType resetViewType);

        /// <summary>
        /// Sets the only these objects highlighted.
        /// </summary>
        /// <param name="guids">
        /// The guids.
        /// </param>
        /// <param name="mode">
        /// The mode.
        /// </param>
        void SetOnlyTheseObjectsHighlighted(IEnumerable<string> guids, IfcViewerNavigationHandler.HighlightMode mode);

        /// <summary>
        /// Sets the view point.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        void SetViewPoint(IfcViewerNavigationHandler.ViewPoints point);

        /// <summary>
        /// Sets the view type.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="filterGuids">
        /// The filter guids.
        /// </param>
        void SetViewType(IfcViewerNavigationHandler.ViewType type, IEnumerable<string> filterGuids = null);

        /// <summary>
        /// Shows the only.
        /// </summary>
        /// <param name="guids">
        /// The guids.
        /// </param>
        void ShowOnly(IEnumerable<string> guids);

        /// <summary>
        /// Toggles the isolation depending on the current isolation value.
        /// </summary>
        void ToggleIsolate();

        /// <summary>
        /// Toggles the show spaces depending on the current value.
        /// </summary>
        void ToggleShowSpaces();

        /// <summary>
        /// The zoom in.
        /// </summary>
        void ZoomIn();

        /// <summary>
        /// The zoom in clip.
        /// </summary>
        void ZoomInClip();

        /// <summary>
        /// The zoom in top.
        /// </summary>
        void ZoomInTop();

        /// <summary>
        /// The zoom out.
        /// </summary>
        void ZoomOut();

        /// <summary>
        /// The zoom in top on colored objects.
        /// </summary>
        void ZoomInTopOnColoredObjects();
    }
}
