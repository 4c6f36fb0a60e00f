/*
 * Builds a new session around a fresh Report that takes the source's name, description, module,
 * flag number, XSL path and static choices. The copy is always marked as not built-in and not
 * shared.
 */
using Domain;

namespace Desktop.Reports
{
    public static class ReportSessionHelper
    {
        public static ReportSession CreateCopy(ReportSession sessionToCopy)
        {
            var reportToCopy = sessionToCopy.Report;
            var reportCopy = new Report
            {
                Name = reportToCopy.Name,
                Description = reportToCopy.Description,
                Module = reportToCopy.Module,
                FlagNumber = reportToCopy.FlagNumber,
                XslPath = reportToCopy.XslPath,
                StaticChoices = reportToCopy.StaticChoices,
                BuiltIn = false,
                Shared = false
            };
            // A copy of a built-in report gets no parent level from its source. Copies of other
            // reports keep the same ParentId.
            if (!reportToCopy.BuiltIn)
                reportCopy.ParentId = reportToCopy.ParentId;

            return new ReportSession(reportCopy);
        }
    }
}
