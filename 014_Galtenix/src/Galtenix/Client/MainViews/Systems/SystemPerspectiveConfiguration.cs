/*
 * Configures the Systems perspective: a sidebar button at order 4, a title from the language
 * table, key D4 and the SystemIcon resource. Layouts, module type, toolbar factory and focus rules
 * go to PerspectiveConfigurationBase. This class adds only the fixed display values and the check
 * on system read rights.
 */
using System;
using System.Windows.Input;

using Domain;

using Desktop.Common.Perspective;

using Galtenix.Client.MainViews.Articles;
using Galtenix.Client.MainViews.Configuration;
using Galtenix.Client.MainViews.Common.Tabs;

using System.Collections.Generic;

using Desktop.Common.Perspective.Infrastructure;
using static Languages.Language;

namespace Galtenix.Client.MainViews.Systems
{
    internal class SystemPerspectiveConfiguration : PerspectiveConfigurationBase
    {
        private readonly IUserPermission userPermission;

        /// <summary>
        /// The toolbar configuration arrives as a factory, so it is created only when the base
        /// invokes it.
        /// </summary>
        public SystemPerspectiveConfiguration(Func<SystemPerspectiveToolbarConfiguration> createToolbarConfiguration,
            SystemPerspectiveFocusRules focusRules,
            IUserPermission userPermission,
            Func<IEnumerable<Layout>> layouts)
            : base(layouts, ModuleType.Systems, createToolbarConfiguration, focusRules)
        {
            this.userPermission = userPermission;
        }

        public override bool HasSidebarButton => true;
        public override int DesiredOrder => 4;
        public override string Title => GetLang("LANG_SYSTEMS");
        public override Key KeybindingKey => Key.D4;
        /// <summary>
        /// ViewRegistration reads this once and drops the configuration when it is false, so that
        /// user gets no Systems module.
        /// </summary>
        public override bool AvailableToCurrentUser => userPermission.SystemRights.HasReadPermission();
        public override string IconResourceName => "SystemIcon";
    }
}
