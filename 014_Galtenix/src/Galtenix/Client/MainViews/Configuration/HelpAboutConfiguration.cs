/*
 * Registers the help/about page as a custom view backed by HelpAboutView. It is open to every
 * user, placed at order 99 and opened with F11 without modifiers.
 */
using System;
using System.Windows.Input;
using Desktop.Common.Perspective;

namespace Galtenix.Client.MainViews.Configuration
{
    internal class HelpAboutConfiguration : ICustomViewConfiguration
    {
        public ModuleType ModuleType => ModuleType.HelpModule;

        public string Title => Languages.Language.GetLang("LANG_HELP_ABOUT");

        /// <summary>
        /// No permission check, so every user gets this entry.
        /// </summary>
        public bool AvailableToCurrentUser => true;

        public bool HasSidebarButton => true;

        public int DesiredOrder => 99;

        public string IconResourceName => "HelpIcon";

        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Expanded;
        public Type ViewType => typeof(HelpAboutView);
        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.OverlapsRibbon;
        /// <summary>
        /// A bare function key, unlike the Ctrl-based shortcuts of the perspectives.
        /// </summary>
        public Key KeybindingKey => Key.F11;
        public ModifierKeys KeybindingModifierKeys => ModifierKeys.None;
        public ModifierKeys KeybindingModifiers => ModifierKeys.None;
    }
}
