/*
 * Wraps a Report and exposes selected fields of it as read-only values.
 */
using Domain;

namespace Desktop.Reports
{
    public class ReportSession
    {
        public ReportSession(Report report)
        {
            Report = report;
        }

        public Report Report { get; }

        public string Name => Report.Name;

        public string Description => Report.Description;

        public bool Shared => Report.Shared;

        public int LevelId => Report.ParentId;

        /// <summary>
        /// True only when neither an XSL nor a design template file name is set. If either one is
        /// present, this is false.
        /// </summary>
        public bool BuiltInTemplate => Report.XslTemplateFileName == null && Report.DesignTemplateFileName == null;
    }
}
