using System;
using Autodesk.Revit.UI;
using AddIns.Frontend.WPF.Panel;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    /// <summary>
    /// Provides a DockablePane to the host for properties.
    /// </summary>
    public class PropertyPanelPaneProvider : IDockablePaneProvider
    {
        /// <summary>
        /// Unique identifier of the property panel pane.
        /// </summary>
        public static readonly Guid Guid = new Guid("CB9020E8-0C49-450E-A836-71393A75F353");

        /// <summary>
        /// Unique Id that will be passed to the host. Do not use
        /// Guid.ToString() for this.
        /// </summary>
        public static readonly DockablePaneId Id = new DockablePaneId(Guid);


        /// <summary>
        /// Prepare the pane provider so that it can be used. Called by the host.
        /// </summary>
        /// <param name="data">Pane data to set up.</param>
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            // The pane opens as a tab behind Revit's Properties palette rather than floating.
            data.InitialState = new DockablePaneState()
            {
                TabBehind = DockablePanes.BuiltInDockablePanes.PropertiesPalette,
                DockPosition = DockPosition.Tabbed
            };
            // The login-or-content view is resolved once here, when the host sets up the pane, and
            // stays the pane's content.
            data.FrameworkElement = Frontend.Infrastructure.DI.Container.Instance.Get<LoginOrContentPaneView>();
        }
    }
}
