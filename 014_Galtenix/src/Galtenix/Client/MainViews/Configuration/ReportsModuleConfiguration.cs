/*
 * Registers the reports and exports page as a custom view backed by ReportsView. It is available
 * to every user, at order 90, with an expanded sidebar overlapping the ribbon, and opened with
 * Ctrl+0.
 */
using System;
using Desktop.Common.Perspective;

namespace Galtenix.Client.MainViews.Configuration
{
    /// <summary>
    /// Holds no state; every value is a constant, apart from Title, which is looked up again on
    /// each read.
    /// </summary>
    internal class ReportsModuleConfiguration : ICustomViewConfiguration
    {
        /// <inheritdoc />
        public string Title => Languages.Language.GetLang("LANG_REPORTS");

        /// <inheritdoc />
        public bool AvailableToCurrentUser => true;

        /// <inheritdoc />
        public bool HasSidebarButton => true;

        /// <inheritdoc />
        public int DesiredOrder => 90;

        /// <inheritdoc />
        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Expanded;

        /// <inheritdoc />
        public string IconResourceName => "ReportsAndExportsIcon";

        /// <inheritdoc />
        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.OverlapsRibbon;

        /// <inheritdoc />
        public System.Windows.Input.Key KeybindingKey => System.Windows.Input.Key.D0;

        /// <inheritdoc />
        public System.Windows.Input.ModifierKeys KeybindingModifierKeys => System.Windows.Input.ModifierKeys.Control;

        /// <inheritdoc />
        public Type ViewType => typeof(Desktop.Reports.ReportsView);

        /// <summary>
        /// ReportsModule is the enum value that providers compare against in methods such as
        /// FirmsViewMenuProvider.CanProvideFor.
        /// </summary>
        public ModuleType ModuleType => ModuleType.ReportsModule;
    }
}
