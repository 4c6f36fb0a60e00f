using Desktop.Common;
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Ifc.AttributeConfigurations;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Articles;
using Frontend.Infrastructure.Notification;
using Languages;
using Integration.Concepts.ConnectionStatus;

namespace Galtenix.Client.MainViews.Rooms
{
    /// <summary>
    /// Toolbar tab for BIM work. It prioritizes its own focus over ribbon groups.
    /// </summary>
    public class BimTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        private readonly Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles;
        private readonly RoomIfcConfigurationsMenuItemProvider roomConfigurationsMenuItemProvider;

        public BimTab(Mediator scope,
                         ICommandFactory cmdFactory,
                         IExternalDataSourceRegistry externalDataSourceRegistry,
                         Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles,
                         RoomIfcConfigurationsMenuItemProvider roomConfigurationsMenuItemProvider)
            : base(TabType.Bim, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.lastOpenedIfcFiles = lastOpenedIfcFiles;
            this.roomConfigurationsMenuItemProvider = roomConfigurationsMenuItemProvider;
            Header = Language.GetLang("LANG_BIM");
        }

        /// <summary>
        /// Returns an empty rule list, so this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }
    }
}
