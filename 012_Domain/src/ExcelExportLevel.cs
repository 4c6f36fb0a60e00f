/*
 * A report level for Excel exports that adds nothing to ReportLevelBase.
 */
namespace Domain
{
    public class ExcelExportLevel : ReportLevelBase {}
}
