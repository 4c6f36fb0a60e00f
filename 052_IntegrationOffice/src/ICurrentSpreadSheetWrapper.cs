/*
 * Hands out spreadsheet backends for the XLSX, COM or CSV target, and keeps a current target that
 * can be set as an enum or a string.
 */
namespace Integration.Office
{
    public interface ICurrentSpreadSheetWrapper
    {
        SpreadSheetTarget CurrentTarget { get; set; }

        string CurrentTargetAsString { get; set; }

        ISpreadSheet GetCurrent();
        ISpreadSheet Get(SpreadSheetTarget target);
        ISpreadSheet Get(string target);
    }

    public enum SpreadSheetTarget
    {
        XLSX,
        COM,
        CSV
    }
}
