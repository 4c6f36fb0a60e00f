/*
 * Defines two toolbar tabs of the Systems perspective. The import/export tab reuses the rooms
 * reports group, filled from the systems report menu provider. The BIM tab reuses the rooms file
 * and viewer groups and adds a systems group for IFC import, match results and attribute
 * configurations. Both tabs use MatchModuleAndSet focus behavior and take their headers from the
 * language table. Neither adds tab-level visibility rules, so group and button rules decide what
 * is hidden.
 */
using System.Collections.Generic;

using Desktop.Common;
using Desktop.Articles.Reports;
using Desktop.Articles.ViewModels;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.VisibilityRules;
using Desktop.Ifc.AttributeConfigurations;
using Desktop.Ifc.Commands;

using Galtenix.Client.MainViews.Articles;

using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Galtenix.Client.MainViews.Common.Tabs;
using Integration.Concepts.ConnectionStatus;
using static Languages.Language;

namespace Galtenix.Client.MainViews.Systems
{
    /// <summary>
    /// Import and export tab of the systems perspective, built with the import/export tab type.
    /// </summary>
    internal class SystemImportExportTab : ToolbarTabViewModel
    {
        /// <summary>
        /// The field has the general menu-provider type, but the constructor accepts only an
        /// ISystemReportMenuItemsProvider for it.
        /// </summary>
        private readonly IMenuItemProvider reportMenuItemProvider;
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;
        private readonly Mediator scope;

        /// <summary>
        /// TabType.ImportExport is the tab type that focus rules and the toolbar use to identify
        /// this tab.
        /// </summary>
        public SystemImportExportTab(Mediator scope,
            ISystemReportMenuItemsProvider reportMenuItemProvider,
            ICommandFactory cmdFactory, 
            IPerspectiveModule module)
            : base(TabType.ImportExport, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            
            this.reportMenuItemProvider = reportMenuItemProvider;
            this.cmdFactory = cmdFactory;
            this.module = module;
            Header = GetLang("LANG_IMPORT_OR_EXPORT");
        }

        /// <summary>
        /// The systems perspective's PDF reports.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // CreateReportsGroup is a static helper of the rooms tab, so the group has the same
            // layout as there, while its items come from the provider passed in.
            return new List<ToolbarGroupViewModel>
            {
                Rooms.RoomsImportExportTab.CreateReportsGroup(scope, reportMenuItemProvider)
            };
        }

        /// <summary>
        /// An empty list means the tab itself sets no visibility conditions.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
    }

    public class BimTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        /// <summary>
        /// This is passed as a Lazy to the file group helper, so the provider is created only if
        /// something reads Value.
        /// </summary>
        private readonly System.Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles;
        private readonly SystemIfcConfigurationsMenuItemProvider systemConfigurationsMenuItemProvider;

        /// <summary>
        /// This tab uses TabType.Bim with MatchModuleAndSet, the same focus behavior as the
        /// import/export tab.
        /// </summary>
        public BimTab(Mediator scope,
            ICommandFactory cmdFactory,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            System.Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles,
            SystemIfcConfigurationsMenuItemProvider systemConfigurationsMenuItemProvider)
            : base(TabType.Bim, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.lastOpenedIfcFiles = lastOpenedIfcFiles;
            this.systemConfigurationsMenuItemProvider = systemConfigurationsMenuItemProvider;
            Header = GetLang("LANG_BIM");
        }

        /// <summary>
        /// The file and viewer groups every BIM tab has, then the systems' import and match group,
        /// shown while a model is connected.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The groups appear in list order: file group, viewer group, then the systems group.
            return new List<ToolbarGroupViewModel>
            {
                Rooms.BimTab.CreateFileGroup(scope, cmdFactory, lastOpenedIfcFiles),
                Rooms.BimTab.CreateViewerGroup(scope, cmdFactory, externalDataSourceRegistry),
                new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<OpenImportSystemsCommand>(), "SystemIcon", "ImportIcon")
                    {
                        // The whole group is wrapped in a HideIfNotConnectedToIFCRule given at its
                        // end. This button also carries its own
                        // HideIfCantImportSystemsFromIFCRule, and both rules are built from the
                        // same externalDataSourceRegistry.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_IMPORT_IFC",
                        VisibilityRules = new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfCantImportSystemsFromIFCRule(externalDataSourceRegistry) })
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SystemMatchResultCommand>(), "SystemIcon", "LinkIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_SYSTEM_MATCH"
                    },
                    new ToolbarDropdownButtonViewModel(GetLang("LANG_ATTRIBUTE_CONFIGURATIONS"), "AttributeConfigurationIcon", "", scope, systemConfigurationsMenuItemProvider, true)
                }, 0, new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) }))
                {
                    // The group header reuses the Systems text, and the group icon is
                    // SystemIconBw.
                    Header = GetLang("LANG_SYSTEMS"),
                    IconName = "SystemIconBw"
                }
            };
        }

        /// <summary>
        /// As with the import/export tab, no tab-level rules are added.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
    }
}
