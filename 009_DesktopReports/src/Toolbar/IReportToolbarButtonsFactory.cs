/*
 * Supplies toolbar buttons for a PDF report or an Excel export, and report level buttons chosen by
 * a ReportLevelButtons flag combination such as NewPdfFolderButton | OpenAdvancedEditorButton.
 */
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports.Enums;
using Domain;

namespace Desktop.Reports.Toolbar
{
    public interface IReportToolbarButtonsFactory
    {
        IEnumerable<IToolbarButtonViewModel> GetToolbarButtons(Report pdfReport);
        IEnumerable<IToolbarButtonViewModel> GetToolbarButtons(Domain.ExcelExport excelReport);
        IReadOnlyCollection<IToolbarButtonViewModel> GetReportLevelButtons(ReportLevelButtons reportLevelButtons);
    }
}
