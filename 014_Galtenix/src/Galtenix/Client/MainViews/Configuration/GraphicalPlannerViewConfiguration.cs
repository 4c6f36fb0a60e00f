/*
 * Declares the graphical function planner as a custom view shown by FunctionPlannerControl, at
 * order 96, with an expanded sidebar that overlaps the ribbon. Whether it appears depends on a
 * user preference combined with room read rights. Both are read through the injected services each
 * time AvailableToCurrentUser is evaluated, so a change to either is picked up on the next query.
 */
using System;
using System.Windows.Input;
using Domain;
using Infrastructure.Preferences;
using Desktop.Common.Perspective;
using Torvoza.Galtenix.Graph.View;

namespace Galtenix.Client.MainViews.Configuration
{
    internal class GraphicalPlannerViewConfiguration : ICustomViewConfiguration
    {
        private readonly IUserPreferenceService userPreferences;
        private readonly IUserPermission userPermission;

        public GraphicalPlannerViewConfiguration(
            IUserPreferenceService userPreferences,
            IUserPermission userPermission)
        {
            this.userPreferences = userPreferences;
            this.userPermission = userPermission;
        }

        public int DesiredOrder => 96;

        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Expanded;

        public ModuleType ModuleType => ModuleType.GraphicalPlannerModule;

        public string Title => Languages.Language.GetLang("LANG_DRAWING_MODULE");

        /// <summary>
        /// The feature is off unless the preference "enable-graphical-function-planner" is set,
        /// with false as the fallback when it is absent. Room read rights are consulted only when
        /// the preference is true, because &amp;&amp; short-circuits.
        /// </summary>
        public bool AvailableToCurrentUser => userPreferences.GetPreferenceBool("enable-graphical-function-planner", false)
                                              && userPermission.RoomRights.HasReadPermission();

        public bool HasSidebarButton => true;

        public string IconResourceName => "GraphicalFunctionProgramIcon";

        public Type ViewType => typeof(FunctionPlannerControl);

        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.OverlapsRibbon;

        public Key KeybindingKey => Key.D1;

        /// <summary>
        /// The flags combine to Ctrl+Alt+1.
        /// </summary>
        public ModifierKeys KeybindingModifierKeys => ModifierKeys.Alt | ModifierKeys.Control;
    }
}
