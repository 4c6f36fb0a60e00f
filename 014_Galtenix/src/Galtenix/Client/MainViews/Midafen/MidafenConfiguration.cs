/*
 * Describes the Midafen custom main view for registration and can stop a switch to it. Its
 * properties give the module built from it a title, sidebar order 85, an icon and the view type,
 * and it is available to users with read permission on TdbRights. The constructor subscribes to
 * the module manager's ModuleChanging event. The handler cancels a change only when the incoming
 * module is a custom module whose configuration type is exactly this class and
 * TdbViewWindow.CanShowMidafenWindow returns false.
 */
using System;
using System.Windows.Input;

using Domain;

using Desktop.Common.MainViews;
using Desktop.Common.Perspective;

using Galtenix.Client.Shell.Midafen;
using Galtenix.Client.MainViews.Configuration;

using Torvoza.Galtenix.Classes;
using Frontend.Infrastructure;

using static Languages.Language;

namespace Galtenix.Client.MainViews.Midafen
{
    internal class MidafenConfiguration : ICustomViewConfiguration
    {
        private readonly IUserPermission userPermission;
        private readonly IModuleManager moduleManager;

        public MidafenConfiguration(IUserPermission userPermission, IModuleManager moduleManager)
        {
            this.userPermission = userPermission;
            this.moduleManager = moduleManager;

            // Subscribing in the constructor makes the check run for every module change the
            // manager raises from then on, not only while Midafen is selected.
            this.moduleManager.ModuleChanging += OnModuleChanging;
        }

        public ModuleType ModuleType => ModuleType.Midafen;
        public string Title => GetLang("LANG_MIDAFEN_SHORT");
        public bool AvailableToCurrentUser => userPermission.TdbRights.HasReadPermission();
        public bool HasSidebarButton => true;
        public int DesiredOrder => 85;
        public SidebarState SidebarState => SidebarState.AutoHide;
        public string IconResourceName => "SystemIconBw";
        public SidebarOverlapBehavior OverlapBehavior => SidebarOverlapBehavior.AlwaysExpand;
        /// <summary>
        /// KeybindingKey and KeybindingModifierKeys are never assigned, so they keep their enum
        /// defaults.
        /// </summary>
        public Key KeybindingKey { get; }
        public ModifierKeys KeybindingModifierKeys { get; }
        public Type ViewType => typeof(MidafenView);

        /// <summary>
        /// Setting args.Cancel is the only effect this handler has; for any other module it returns
        /// without touching args.
        /// </summary>
        private void OnModuleChanging(ModuleChangingEventArgs args)
        {
            // The as cast gives null for modules that are not custom modules, and the next check
            // turns that into an early return.
            var midafenModule = args.NewModule as ICustomModule;

            if (midafenModule == null) return;
            // Compares the exact runtime type, so a subclass of MidafenConfiguration would not be
            // vetoed.
            if (midafenModule.ViewConfigurationType != typeof(MidafenConfiguration)) return;

            // The current project and the main window handle are read at switch time, so the check
            // reflects the state at the moment the user switches.
            if (!TdbViewWindow.CanShowMidafenWindow((Project) ProjectBase.CurrentInstance,
                GaltenixClient.Current.MainWindowHandle))
            {
                args.Cancel = true;
            }
        }
    }
}
