/*
 * Defines the room templates' import and export ribbon tab. Its groups are built on demand from
 * commands created through the command factory: one import group holding three Excel import
 * buttons, followed by the reports group shared with the rooms tab's helper. It defines no
 * visibility rules.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Reports;
using Desktop.Rooms.RoomTemplates.Commands;
using Galtenix.Client.MainViews.Configuration;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// It is exported as a ribbon tab with a non-shared creation policy, so each import gets its
    /// own instance.
    /// </summary>
    [Export(PerspectiveConfigurationBase.RibbonTab),
     PartCreationPolicy(CreationPolicy.NonShared)]
    internal class RoomTemplatesImportExportTab : ToolbarTabViewModel
    {
        /// <summary>
        /// The scope is passed into every button so that the commands run against it.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// This field is typed as the general menu item provider, but the constructor only accepts
        /// the room-template-specific one.
        /// </summary>
        private readonly IMenuItemProvider reportMenuItemProvider;
        /// <summary>
        /// Commands are created only when groups are built, not at construction.
        /// </summary>
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;

        /// <summary>
        /// The base is given manual focus behavior, unlike the main templates tab, which uses the
        /// default.
        /// </summary>
        public RoomTemplatesImportExportTab(Mediator scope, IRoomTemplateReportMenuItemProvider reportMenuItemProvider, ICommandFactory cmdFactory, IPerspectiveModule module)
            : base(TabType.RoomTemplateImportExport, TabFocusBehavior.Manual)
        {
            this.scope = scope;
            this.reportMenuItemProvider = reportMenuItemProvider;
            this.cmdFactory = cmdFactory;
            this.module = module;
            // The header is translated once at construction.
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }

        /// <summary>
        /// The Excel imports of room templates and their equipment, then the PDF reports.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Each call creates new command and button instances.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomTemplateImportCommand>(), "RoomTemplateIcon", "ImportIcon")
                    {
                        // Only the first import button uses a large icon; the update and equipment
                        // import buttons keep the default.
                        UseLargeIcon = true
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomTemplateUpdateCommand>(), "RoomTemplateIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomTemplateImportEquipmentCommand>(), "EquipmentListIcon", "ImportIcon")
                }, 2)
                {
                    // The import group's icon reuses the reports-and-exports icon.
                    Header = Language.GetLang("LANG_IMPORT"),
                    IconName = "ReportsAndExportsIconBw"
                },
                Rooms.RoomsImportExportTab.CreateReportsGroup(scope, reportMenuItemProvider)
            };
        }

        /// <summary>
        /// An empty rule list means this tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
    }
}
