/*
 * Configures the companies perspective on PerspectiveConfigurationBase, with CompanyModule as its
 * type, order 12 and Ctrl+8 as its shortcut, since the base fixes Control. Availability is read
 * from the injected user permission each time it is queried.
 */
using Desktop.Common.Focus;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.WPF.View;
using Galtenix.Client.MainViews.Configuration;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;

namespace Galtenix.Client.MainViews.Firms
{
    class FirmsPerspectiveConfiguration : PerspectiveConfigurationBase
    {
        private readonly IUserPermission userPermission;

        public FirmsPerspectiveConfiguration(IUserPermission userPermission, Func<FirmsPerspectiveToolbarConfiguration> createToolbarConfiguration, FirmsPerspectiveFocusRules focusRules, Func<IEnumerable<Layout>> layouts) :
            base(layouts, ModuleType.CompanyModule, createToolbarConfiguration, focusRules)
        {
            this.userPermission = userPermission;
        }
        public override bool HasSidebarButton => true;
        public override int DesiredOrder => 12;
        public override string Title => Languages.Language.GetLang("LANG_COMPANY");
        public override Key KeybindingKey => Key.D8;
        /// <summary>
        /// Needs both firm and equipment read rights; &amp;&amp; skips the equipment check when
        /// firm rights are missing.
        /// </summary>
        public override bool AvailableToCurrentUser => userPermission.FirmRights.HasReadPermission() && userPermission.EquipmentRights.HasReadPermission();
        public override string IconResourceName => "CompanyIcon";
    }

}
