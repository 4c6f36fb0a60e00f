/*
 * Describes the room templates perspective to the host application. It hands its layouts, module
 * type, toolbar factory and focus rules to the base class, and it supplies the sidebar icon,
 * title, order and key binding. The perspective is available to a user only if that user has read
 * permission on room rights.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Domain;
using Galtenix.Client.MainViews.Configuration;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// It is exported both as a perspective configuration and under the contract named by the
    /// FocusRules member name.
    /// </summary>
    [Export(typeof(IPerspectiveViewConfiguration)), Export(nameof(PerspectiveConfigurationBase.FocusRules))]
    internal class RoomTemplatePerspectiveConfiguration : PerspectiveConfigurationBase
    {
        /// <summary>
        /// This is read on every access to AvailableToCurrentUser, so a permission change is picked
        /// up the next time that property is evaluated.
        /// </summary>
        private readonly IUserPermission userPermission;

        /// <summary>
        /// The toolbar configuration is passed as a factory rather than an instance, so the base
        /// decides when the tabs get built.
        /// </summary>
        public RoomTemplatePerspectiveConfiguration(Func<RoomTemplatesPerspectiveToolbarConfiguration> createToolbarConfiguration, RoomTemplatesPerspectiveFocusRules focusRules, IUserPermission userPermission, Func<IEnumerable<Layout>> layouts) : base(layouts, ModuleType.RoomTemplates, createToolbarConfiguration, focusRules)
        {
            this.userPermission = userPermission;
        }

        /// <summary>
        /// The perspective gets a sidebar button.
        /// </summary>
        public override bool HasSidebarButton => true;
        /// <summary>
        /// Desired order 2 is set alongside the D2 key below.
        /// </summary>
        public override int DesiredOrder => 2;
        public override string IconResourceName => "RoomTemplateIcon";
        /// <summary>
        /// The title is translated on every read, not cached.
        /// </summary>
        public override string Title => Languages.Language.GetLang("LANG_OPEN_STANDARD_ROOM_LIST");
        /// <summary>
        /// The key binding uses the digit 2 key.
        /// </summary>
        public override Key KeybindingKey => Key.D2;
        /// <summary>
        /// Only room rights are checked here, although the perspective shows templates.
        /// </summary>
        public override bool AvailableToCurrentUser => userPermission.RoomRights.HasReadPermission();
    }
}
