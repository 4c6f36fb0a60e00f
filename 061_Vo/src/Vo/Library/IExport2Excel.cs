/*
 * Contract for exporting to Excel, either directly or through a supplied list writer.
 */
namespace Vo.Library
{
    public interface IExport2Excel
    {
        bool Export2Excel();
        bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle);
    }
}
