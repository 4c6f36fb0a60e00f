/*
 * Chooses which toolbar buttons to show for a selected PDF report or Excel export, and which
 * report-level buttons to add. Each button is built by PdfReportButtonFactory or
 * ExcelReportButtonFactory, or wraps a command from ICommandFactory. PDF reports get the reduced
 * set when they are built in, or shared by another user and the current user is not an admin.
 * Excel exports branch on built-in type, then on IsEditable. The optional power query button also
 * depends on the export currently selected in the scope and the data source held by the current
 * Excel content view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Desktop.Reports.Enums;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using JetBrains.Annotations;

namespace Desktop.Reports.Toolbar
{
    public class ReportToolbarButtonsFactory : IReportToolbarButtonsFactory
    {
        private readonly Mediator scope;
        private readonly IUserIdentity userIdentity;
        private readonly IUserPermission userPermission;
        private readonly PdfReportButtonFactory pdfButtonFactory;
        private readonly ExcelReportButtonFactory excelButtonFactory;
        private readonly ICommandFactory commandFactory;

        public ReportToolbarButtonsFactory(
            [NotNull] Mediator scope,
            [NotNull] IUserIdentity userIdentity,
            [NotNull] IUserPermission userPermission,
            [NotNull] PdfReportButtonFactory pdfButtonFactory,
            [NotNull] ExcelReportButtonFactory excelButtonFactory,
            [NotNull] ICommandFactory commandFactory)
        {
            this.scope = scope;
            this.userIdentity = userIdentity;
            this.userPermission = userPermission;
            this.pdfButtonFactory = pdfButtonFactory;
            this.excelButtonFactory = excelButtonFactory;
            this.commandFactory = commandFactory;
        }

        public IEnumerable<IToolbarButtonViewModel> GetToolbarButtons(Report pdfReport)
        {
            // A null report yields an empty sequence, not null, so callers can enumerate the
            // result without checking.
            if (pdfReport == null) return Enumerable.Empty<IToolbarButtonViewModel>();
            // Built-in reports, and shared reports the user may not change, get only Favorite and
            // Save As. Any other report gets the full edit set.
            if (pdfReport.BuiltIn || IsReportSharedAndReadOnly(pdfReport))
                return GetButtonsForBuiltInPdfReports();
            return GetButtonsForProjectReports();
        }

        public IEnumerable<IToolbarButtonViewModel> GetToolbarButtons(Domain.ExcelExport excelReport)
        {
            if (excelReport == null) return Enumerable.Empty<IToolbarButtonViewModel>();
            // The built-in check must come first. A built-in export skips the IsEditable branch
            // whatever its value.
            if (excelReport is ExcelExport.BuiltInExcelExport) return GetButtonsForBuiltInExcelReports();
            if (excelReport.IsEditable) return GetButtonsForProjectExports();
            return GetButtonsForNotEditableExcelReports();
        }

        /// <summary>
        /// Treats the argument as bit flags and appends one button per set flag, in a fixed order:
        /// PDF folder, Excel folder, advanced editor. For example, NewPdfFolderButton |
        /// OpenAdvancedEditorButton yields two buttons in that order.
        /// </summary>
        public IReadOnlyCollection<IToolbarButtonViewModel> GetReportLevelButtons(
            ReportLevelButtons reportLevelButtons)
        {
            // Returns the shared empty list early, so no list is allocated when no flags are set.
            if (reportLevelButtons == ReportLevelButtons.None)
                return ReadOnlyList<IToolbarButtonViewModel>.Empty;

            List<IToolbarButtonViewModel> buttons = new List<IToolbarButtonViewModel>();

            if (reportLevelButtons.HasFlag(ReportLevelButtons.NewPdfFolderButton))
            {
                var newPdfFolderButton = new ToolbarButtonViewModel(
                    scope,
                    commandFactory.Create<NewFolderCommand>(),
                    "FolderIcon",
                    "AddIcon")
                {
                    OverlayPlacement = Frontend.WPF.Icons.OverlayIconPlacement.BottomRight
                };

                buttons.Add(newPdfFolderButton);
            }

            if (reportLevelButtons.HasFlag(ReportLevelButtons.NewExcelExportFolderButton))
            {
                var newExcelFolderButton = new ToolbarButtonViewModel(
                    scope,
                    commandFactory.Create<NewExcelExportFolderCommand>(),
                    "FolderIcon",
                    "AddIcon");

                buttons.Add(newExcelFolderButton);
            }

            if (reportLevelButtons.HasFlag(ReportLevelButtons.OpenAdvancedEditorButton))
                buttons.Add(excelButtonFactory.CreateAdvancedEditorButton());

            return buttons;
        }

        /// <summary>
        /// Reads the data source being edited in whichever Excel content view model is current.
        /// Returns null when there is no current instance or it has no edit data source view model.
        /// </summary>
        private static ExcelExportDataSource GetDataSource()
        {
            var vm = CurrentExcelContentViewModelDelegateManager.CurrentInstance();
            return vm?.EditDataSourceVm?.GetUpdatedDataSource();
        }

        private bool IsReportSharedAndReadOnly(Report pdfReport)
        {
            // A report counts as read-only here only when all three hold: it is shared, it was
            // created by someone else, and the user is not an admin.
            return pdfReport.Shared && !userIdentity.IsEqualTo(pdfReport.CreatedBy) && !userPermission.IsAdmin;
        }

        private IEnumerable<IToolbarButtonViewModel> GetButtonsForNotEditableExcelReports()
        {
            return new List<IToolbarButtonViewModel>
            {
                excelButtonFactory.CreateFavoriteButton(),
                excelButtonFactory.CreateSaveAsButton(),
                excelButtonFactory.CreatePowerQueryButton()
            };
        }

        /// <summary>
        /// Unlike project exports, built-in exports get no Favorite, Save, Edit or Delete button.
        /// The advanced editor comes first.
        /// </summary>
        private IEnumerable<IToolbarButtonViewModel> GetButtonsForBuiltInExcelReports()
        {
            var buttons = new List<IToolbarButtonViewModel>
            {
                excelButtonFactory.CreateAdvancedEditorButton(),
                excelButtonFactory.CreateSaveAsButton()
            };

            // The && order matters. HasBaseUrl reads TargetType from GetDataSource(), and only
            // IsSinglePage having returned true guarantees that data source is non-null.
            if (IsSinglePage() && HasBaseUrl())
                buttons.Add(excelButtonFactory.CreatePowerQueryButton());

            return buttons;
        }

        private IEnumerable<IToolbarButtonViewModel> GetButtonsForBuiltInPdfReports()
        {
            return new List<IToolbarButtonViewModel>
            {
                pdfButtonFactory.CreateFavoriteButton(),
                pdfButtonFactory.CreateSaveAsButton()
            };
        }

        private IEnumerable<IToolbarButtonViewModel> GetButtonsForProjectReports()
        {
            return new List<IToolbarButtonViewModel>
            {
                pdfButtonFactory.CreateFavoriteButton(),
                pdfButtonFactory.CreateSaveButton(),
                pdfButtonFactory.CreateSaveAsButton(),
                pdfButtonFactory.CreateEditButton(),
                pdfButtonFactory.CreateDeleteButton()
            };
        }

        private IEnumerable<IToolbarButtonViewModel> GetButtonsForProjectExports()
        {
            List<IToolbarButtonViewModel> buttons = new List<IToolbarButtonViewModel>
            {
                excelButtonFactory.CreateFavoriteButton(),
                excelButtonFactory.CreateSaveButton(),
                excelButtonFactory.CreateSaveAsButton(),
                excelButtonFactory.CreateEditButton(),
                excelButtonFactory.CreateDeleteButton(),
                excelButtonFactory.CreateAdvancedEditorButton()
            };

            if (IsSinglePage() && HasBaseUrl())
                buttons.Add(excelButtonFactory.CreatePowerQueryButton());

            return buttons;
        }

        /// <summary>
        /// True only when the first selected export has exactly one page and the current view model
        /// has a data source. For example, an export with two pages returns false even when a data
        /// source exists.
        /// </summary>
        private bool IsSinglePage()
        {
            Domain.ExcelExport exportSelected = scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();
            ExcelExportDataSource dataSource = GetDataSource();
            if (exportSelected == null)
                return false;

            return exportSelected.Pages.Count.Equals(1) && dataSource != null;
        }

        private bool HasBaseUrl()
        {
            // Assumes a non-null data source, which the IsSinglePage check before it ensures. The
            // result is true only when the target type is one of the seven entity types listed.
            Type entityType = GetDataSource().TargetType;
            return entityType == typeof(Room) || entityType == typeof(RoomTemplate)
                                              || entityType == typeof(Article)
                                              || entityType == typeof(ArticleLogEntry)
                                              || entityType == typeof(Occurrence) || entityType == typeof(Product)
                                              || entityType == typeof(User);
        }
    }
}
