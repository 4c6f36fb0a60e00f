/*
 * Menu entry for one report. Its command is always executable and passes the stored report id and
 * options string to the report generator.
 */
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Domain;

namespace Desktop.Common.Reports
{
    public class ReportGeneratorViewModel
    {
        private readonly int reportId;
        private readonly string options;
        private readonly IReportGenerator reportGenerator;

        public ReportGeneratorViewModel(int reportId, string options, string header, IReportGenerator reportGenerator)
        {
            this.reportId = reportId;
            this.options = options;
            Header = header;
            this.reportGenerator = reportGenerator;

            Command = new DelegateCommand(GenerateReport, dummy => Enabled);
        }

        public bool Enabled => true;
        public string Header { get; }

        public ICommand Command { get; }

        private void GenerateReport(object param)
        {
            // doGet stays false, so jrxml reports go through the progress dialog and other
            // servlets are opened directly.
            reportGenerator.Generate(reportId, options);
        }
    }
}
