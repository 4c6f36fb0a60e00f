/*
 * Registers the home screen as a custom view backed by HomeView. It is available to all users,
 * bound to F1, starts with a collapsed sidebar and ignores the ribbon.
 */
using System;
using System.Windows.Input;
using Desktop.Common.Perspective;
using Galtenix.Client.Shell.Home;

namespace Galtenix.Client.MainViews.Configuration
{
    internal class HomeViewConfiguration : ICustomViewConfiguration
    {
        /// <summary>
        /// Order 0 is the lowest value among the shown configurations.
        /// </summary>
        public int DesiredOrder => 0;

        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Collapsed;

        /// <summary>
        /// Home names no icon resource, unlike every other entry here.
        /// </summary>
        public string IconResourceName => string.Empty;

        public ModuleType ModuleType => ModuleType.HomeModule;

        public string Title => Languages.Language.GetLang("LANG_HOMEVIEW");

        public bool AvailableToCurrentUser => true;

        public bool HasSidebarButton => true;

        public Type ViewType => typeof(HomeView);
        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.IgnoreRibbon;
        public Key KeybindingKey => Key.F1;
        public ModifierKeys KeybindingModifierKeys => ModifierKeys.None;
        public ModifierKeys KeybindingModifiers => ModifierKeys.None;
    }
}
