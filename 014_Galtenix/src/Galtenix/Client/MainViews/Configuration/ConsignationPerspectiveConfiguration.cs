/*
 * Describes the consignation module as a sidebar entry. Its content is a window passed around by
 * native handle, not a WPF view type. It supplies order 11, the delivery icon, an expanded sidebar
 * that ignores the ribbon, and the Ctrl+7 shortcut. It is offered only when two read rights are
 * both present. Window creation and teardown are handed to StartConsignationViewWindow.
 */
using Desktop.Common.Perspective;
using Domain;
using System;
using System.Windows.Input;

namespace Galtenix.Client.MainViews.Configuration
{
    internal class ConsignationPerspectiveConfiguration : IVulcanViewConfiguration
    {
        private readonly IUserPermission userPermission;

        public ConsignationPerspectiveConfiguration(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }

        public bool HasSidebarButton => true;

        public int DesiredOrder => 11;

        public string IconResourceName => "DeliveryIcon";

        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Expanded;

        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.IgnoreRibbon;

        public Key KeybindingKey => Key.D7;

        public ModifierKeys KeybindingModifierKeys => ModifierKeys.Control;

        public ModuleType ModuleType => ModuleType.ConsignationModule;

        public string Title => Languages.Language.GetLang("LANG_CONSIGNATION");

        /// <summary>
        /// Both read rights are required, so a user with consignation rights but no equipment read
        /// right is reported as unavailable; &amp;&amp; skips the equipment check when consignation
        /// rights are missing.
        /// </summary>
        public bool AvailableToCurrentUser => userPermission.ConsignationRights.HasReadPermission() && userPermission.EquipmentRights.HasReadPermission();

        /// <summary>
        /// Passes the host's parent handle straight through and returns the handle
        /// StartConsignationViewWindow gives back.
        /// </summary>
        public IntPtr BuildWindow(IntPtr parent)
        {
            return StartConsignationViewWindow.Start(parent);
        }

        /// <summary>
        /// Teardown goes through the same static class as BuildWindow, so this instance holds no
        /// window state of its own.
        /// </summary>
        public void DisposeWindow()
        {
            StartConsignationViewWindow.Dispose();
        }
    }
}
