namespace Desktop.Reports
{
    /// <summary>
    /// A template file that stays on the report it came from ("save as"): the copy reads or
    /// downloads it from that report until the edit dialog saves and the server copies it.
    /// </summary>
    public class ReportFileToCopy : IReportFile
    {
        public ReportFileToCopy(string fileName, int reportTopCopyFromId)
        {
            FileName = fileName;
            ReportTopCopyFromId = reportTopCopyFromId;
        }

        public string FileName { get; }

        public int ReportTopCopyFromId { get; }
    }
}
