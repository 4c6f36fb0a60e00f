/*
 * Describes the function program main view to the shell: its module type, localized title, who may
 * open it, its sidebar placement, its Ctrl+9 shortcut and the view type to create. Each property
 * is a getter that computes its value on every read, so a changed permission, preference or
 * language is picked up the next time the shell asks.
 */
using System;
using System.Windows.Input;
using Desktop.Common.Perspective;
using Domain;
using Galtenix.Client.MainViews.Configuration;
using Galtenix.Client.Shell.FunctionProgram;
using Desktop.Common.MainViews;
using Infrastructure.Preferences;
using Languages;

namespace Galtenix.Client.MainViews.FunctionProgram
{

    class FunctionProgramConfiguration : ICustomViewConfiguration
    {
        private readonly IUserPermission userPermission;
        private readonly IUserPreferenceService userPreferences;
        public FunctionProgramConfiguration(IUserPermission userPermission, IUserPreferenceService userPreferences)
        {
            this.userPermission = userPermission;
            this.userPreferences = userPreferences;
        }
        public ModuleType ModuleType { get { return ModuleType.FunctionProgram; } }
        public string Title { get { return Language.GetLang("LANG_FUNCTION_PROGRAM"); } }

        /// <summary>
        /// Needs room read rights and the hide-function-program preference not set to true. An
        /// absent preference reads as false, so a reader who never set it sees the view, while a
        /// reader who set it to true does not.
        /// </summary>
        public bool AvailableToCurrentUser
        {
            get
            {
                return userPermission.RoomRights.HasReadPermission() &&
                       !userPreferences.GetPreferenceBool("hide-function-program", false);
            }
        }

        public bool HasSidebarButton { get { return true; } }
        public int DesiredOrder { get { return 80; } }
        public SidebarState SidebarState { get { return SidebarState.Full; } }
        public string IconResourceName { get { return "FunctionProgramIcon"; } }
        public SidebarOverlapBehavior OverlapBehavior { get { return SidebarOverlapBehavior.StayOnTop; } }
        public Key KeybindingKey { get { return Key.D9; } }
        public ModifierKeys KeybindingModifierKeys { get { return ModifierKeys.Control; } }
        public Type ViewType { get { return typeof(FunctionProgramView); } }
    }
}
