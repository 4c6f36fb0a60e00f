/*
 * Anything that exposes a report file name through a read-only property.
 */
namespace Desktop.Reports
{
    public interface IReportFile
    {
        string FileName { get; }
    }
}
