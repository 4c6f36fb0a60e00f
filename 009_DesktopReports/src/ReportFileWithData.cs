namespace Desktop.Reports
{
    /// <summary>
    /// A template file the user picked from disk (ReportUtils.LoadReportFile): its name and its
    /// bytes, stored on the report when the edit dialog saves.
    /// </summary>
    public class ReportFileWithData : IReportFile
    {
        public ReportFileWithData(string fileName, byte[] fileData)
        {
            FileName = fileName;
            FileData = fileData;
        }

        public string FileName { get; }

        public byte[] FileData { get; }
    }
}
