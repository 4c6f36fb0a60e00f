/*
 * Describes the reports view to the host as a fixed set of values: it always has a sidebar button,
 * is always available, shows as an icon, pushes content aside and opens with Ctrl+0. Building and
 * disposing its window are handed to StartReportViewWindow.
 */
using System.Windows.Input;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Languages;
using VulcanRTFuncs;

namespace Galtenix.Client.MainViews.Configuration
{
    public class ReportsPerspective : IVulcanViewConfiguration
    {
        public bool HasSidebarButton
        {
            get { return true; }
        }

        public int DesiredOrder
        {
            get { return 90; }
        }

        public SidebarState SidebarState
        {
            get { return SidebarState.Icon; }
        }

        public ModuleType ModuleType
        {
            get { return ModuleType.Reports; }
        }

        public string Title
        {
            // The title is looked up again on each read, so it follows the current language.
            get { return Language.GetLang("LANG_REPORTS"); }
        }

        public bool AvailableToCurrentUser
        {
            get { return true; }
        }

        public string IconResourceName
        {
            get { return "ReportsAndExportsIcon"; }
        }

        public SidebarOverlapBehavior OverlapBehavior
        {
            get { return SidebarOverlapBehavior.Push; }
        }

        /// <summary>
        /// D0 is the 0 key on the main row, not the numeric keypad.
        /// </summary>
        public Key KeybindingKey
        {
            get { return Key.D0; }
        }

        public ModifierKeys KeybindingModifierKeys
        {
            get { return ModifierKeys.Control; }
        }

        /// <summary>
        /// This class keeps no window state, so the later DisposeWindow call relies on
        /// StartReportViewWindow to know which window to release.
        /// </summary>
        public System.IntPtr BuildWindow(System.IntPtr parent)
        {
            return StartReportViewWindow.Start(parent);
        }

        public void DisposeWindow()
        {
            StartReportViewWindow.Dispose();
        }
    }
}
