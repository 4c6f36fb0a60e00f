/*
 * Builds the rooms perspective's import/export tab from an import group and a PDF reports group.
 * The reports group comes from an internal static builder, so other import/export tabs can end
 * with the same kind of group over their own menu provider.
 */
using Desktop.Common;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands;
using Languages;
using Desktop.Common.MainViews;
using Desktop.Common.Focus;
using Desktop.Rooms.Reports;
using Desktop.Rooms.Commands;
using Desktop.Ifc.Commands;

namespace Galtenix.Client.MainViews.Rooms
{
    /// <summary>
    /// Import/export tab for rooms. It is registered under TabType.ImportExport and, like the BIM tab,
    /// is not left when the focus moves to a list.
    /// </summary>
    internal class RoomsImportExportTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IPerspectiveModule module;
        /// <summary>
        /// Injected as IRoomReportMenuItemProvider but stored as IMenuItemProvider, the type
        /// CreateReportsGroup expects.
        /// </summary>
        private readonly IMenuItemProvider reportMenuItemProvider;

        public RoomsImportExportTab(Mediator scope,
                                 ICommandFactory cmdFactory,
                                 IPerspectiveModule module,
                                 IRoomReportMenuItemProvider reportMenuItemProvider)
            : base(TabType.ImportExport, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.module = module;
            this.reportMenuItemProvider = reportMenuItemProvider;
            // The header text is looked up once, at construction.
            Header = Language.GetLang("LANG_IMPORT_OR_EXPORT");
        }
        
        /// <summary>
        /// The Excel imports of rooms, room levels and what rooms hold, the rooms' import from the connected model
        /// file, then the PDF reports.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // Each call builds new group and button objects, with every command created by the
            // factory. The IFC import button carries no connection rule here, unlike the BIM tab's
            // viewer and rooms groups.
            return new List<ToolbarGroupViewModel>
            {
                new ToolbarGroupViewModel(new[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomImportCommand>(), "RoomIcon", "ImportIcon")
                    {
                        // Room import is the only large button; update, room levels, equipment,
                        // documents, images and the IFC import follow it.
                        UseLargeIcon = true
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomUpdateCommand>(), "RoomIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomLevelImportCommand>(), "RoomIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomImportEquipmentCommand>(), "EquipmentListIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomImportDocumentsCommand>(), "DocumentIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<RoomImportImagesCommand>(), "ImageIcon", "ImportIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ImportRoomsFromIfcCommand>(), "BimIcon", "ImportIcon")
                }, 2)
                {
                    // Uses the reports icon, the same icon as the reports group.
                    Header = Language.GetLang("LANG_IMPORT"),
                    IconName = "ReportsAndExportsIconBw"
                },
                CreateReportsGroup(scope, reportMenuItemProvider)
            };
        }

        /// <summary>
        /// The perspective's PDF reports, the group each import/export tab ends with.
        /// </summary>
        internal static ToolbarGroupViewModel CreateReportsGroup(Mediator scope, IMenuItemProvider reportMenuItemProvider)
        {
            // A single dropdown filled by the given provider. Each call makes a new group, so tabs
            // that use it do not share button objects.
            return new ToolbarGroupViewModel(new[]
            {
                new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_PDF_REPORTS"), "ReportsAndExportsIcon", "", scope, reportMenuItemProvider)
                {
                    // Large and marked IsForReports, with the PDF reports tooltip.
                    UseLargeIcon = true,
                    IsForReports = true,
                    ToolTipConstant = "LANG_TOOLTIP_PDF_REPORTS"
                }
            })
            {
                Header = Language.GetLang("LANG_PDF_REPORTS"),
                IconName = "ReportsAndExportsIconBw"
            };
        }

        /// <summary>
        /// Returns an empty list, so the tab adds no visibility rules of its own.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            IList<IVisibilityRule> rules = new List<IVisibilityRule>();
            return rules;
        }
    }
}
