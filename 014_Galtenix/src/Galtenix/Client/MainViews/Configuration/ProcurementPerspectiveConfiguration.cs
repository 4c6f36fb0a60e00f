/*
 * Configures the Procurement perspective. It implements IVulcanViewConfiguration directly instead
 * of deriving from PerspectiveConfigurationBase. Beyond fixed sidebar, title, icon and Ctrl+6
 * settings, it delegates its content to StartPurchaseViewWindow. BuildWindow creates that window
 * under a parent handle, and DisposeWindow tears it down. The perspective is available only when
 * the user can read tenders, equipment and rooms.
 */
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Domain;
using Frontend.Infrastructure;
using Languages;
using System;
using System.Windows.Input;
using Galtenix.Client.MainViews.Common.Tabs;
using Desktop.Common.Commands;

namespace Galtenix.Client.MainViews.Configuration
{
    /// <summary>
    /// Defines the common global parameters for the Procurement perspective.
    /// </summary>
    internal class ProcurementPerspectiveConfiguration : IVulcanViewConfiguration
    {
        /// <summary>
        /// Read only by AvailableToCurrentUser.
        /// </summary>
        private readonly IUserPermission userPermission;

        public ProcurementPerspectiveConfiguration(IUserPermission userPermission)
        {
            this.userPermission = userPermission;
        }

        public bool HasSidebarButton
        {
            get { return true; }
        }

        /// <summary>
        /// Ten, compared with 3 for the Articles perspective.
        /// </summary>
        public int DesiredOrder
        {
            get { return 10; }
        }

        public SidebarState SidebarState
        {
            get { return SidebarState.IconsAndText; }
        }
        
        public ModuleType ModuleType
        {
            get { return ModuleType.Procurement; }
        }

        public string Title
        {
            get { return Language.GetLang("LANG_PURCHASE"); }
        }

        public string IconResourceName
        {
            get { return "ProcurementIcon"; }
        }

        /// <summary>
        /// Unlike the base-class perspectives, this class supplies its own sidebar state and
        /// overlap behaviour.
        /// </summary>
        public SidebarOverlapBehavior OverlapBehavior
        {
            get { return SidebarOverlapBehavior.Overlap; }
        }

        /// <summary>
        /// Ctrl together with the digit 6 key.
        /// </summary>
        public Key KeybindingKey { get { return Key.D6; } }
        public ModifierKeys KeybindingModifierKeys { get { return ModifierKeys.Control; } }

        /// <summary>
        /// All three read rights are required; missing any one makes the perspective unavailable.
        /// </summary>
        public bool AvailableToCurrentUser
        {
            get { return userPermission.TenderRights.HasReadPermission() && userPermission.EquipmentRights.HasReadPermission() && userPermission.RoomRights.HasReadPermission(); }
        }

        /// <summary>
        /// Returns the handle produced by StartPurchaseViewWindow.Start for the given parent
        /// handle; the window is managed through static calls, not an instance field.
        /// </summary>
        public IntPtr BuildWindow(IntPtr parent)
        {
            return StartPurchaseViewWindow.Start(parent);
        }

        /// <summary>
        /// Disposes through the same static StartPurchaseViewWindow that BuildWindow started, so it
        /// applies to the window that class currently holds.
        /// </summary>
        public void DisposeWindow()
        {
            StartPurchaseViewWindow.Dispose();
        }
    }
}
