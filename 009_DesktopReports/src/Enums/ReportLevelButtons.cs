/*
 * Flag set of report level buttons whose values start at 2, so the bit for 1 is unused.
 */
using System;

namespace Desktop.Reports.Enums
{
    [Flags]
    public enum ReportLevelButtons
    {
        None = 0,
        NewPdfFolderButton = 1 << 1,
        NewExcelExportFolderButton = 1 << 2,
        OpenAdvancedEditorButton = 1 << 3,
    }
}
