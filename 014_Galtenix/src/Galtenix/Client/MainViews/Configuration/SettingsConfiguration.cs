/*
 * Registers the preferences menu as a custom view backed by SettingsMenuView. It is open to every
 * user and opened with F12 without modifiers.
 */
using System;
using System.Windows.Input;
using Desktop.Common.Perspective;

namespace Galtenix.Client.MainViews.Configuration
{
    internal class SettingsConfiguration : ICustomViewConfiguration
    {
        public ModuleType ModuleType => ModuleType.SettingsMenu;

        public string Title => Languages.Language.GetLang("LANG_PREFERENCES");

        public bool AvailableToCurrentUser => true;

        public bool HasSidebarButton => true;

        /// <summary>
        /// Order 200 is the highest value among the shown configurations, well above help at 99.
        /// </summary>
        public int DesiredOrder => 200;

        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Expanded;
        public Type ViewType => typeof(SettingsMenuView);
        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.OverlapsRibbon;
        public Key KeybindingKey => Key.F12;
        public ModifierKeys KeybindingModifierKeys => ModifierKeys.None;

        public string IconResourceName => "SettingsIcon";
    }
}
