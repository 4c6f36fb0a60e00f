/*
 * Dockable pane provider for the property panel: it opens the pane tabbed behind Revit's built-in
 * Properties palette and fills it with a LoginOrContentPaneView resolved from the DI container.
 */
using AddIns.Frontend.WPF.Panel;
using AddIns.Frontend.WPF.PropertyPanel;
using Infrastructure.DI;
using Autodesk.Revit.UI;
using System;
using Autodesk.Revit.UI.DockablePanes;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    public class PropertyPanelPaneProvider : IDockablePaneProvider
    {
        public static readonly Guid Guid = new Guid("CB9020E8-0C49-450E-A836-71393A75F353");

        /// <summary>
        /// OpenPropertyPanelCommand looks the pane up by this Id, so it must stay equal to the one
        /// registered with Revit.
        /// </summary>
        public static readonly DockablePaneId Id = new DockablePaneId(Guid);

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.InitialState = new DockablePaneState()
            {
                TabBehind = BuiltInDockablePanes.PropertiesPalette,
                DockPosition = (DockPosition) 59424, // After properties palette
            };

            data.EditorInteraction = new EditorInteraction(EditorInteractionType.Dismiss);
            data.FrameworkElement = Container.Instance.Get<LoginOrContentPaneView>();
        }
    }
}
