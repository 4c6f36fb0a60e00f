/*
 * Outcome of one report request, as filled by the parser and the generator.
 */
namespace Desktop.Common.Reports
{
    public class ReportResult
    {
        public bool EndOfStream { get; set; }
        public bool Error { get; set; }
        public string ErrorMessage { get; set; }
        public string Url { get; set; }
    }
}
