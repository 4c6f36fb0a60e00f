using System;
using System.Windows.Input;
using Domain.Services.Reports;
using Frontend.Infrastructure.Commands;

namespace Desktop.Common.Reports
{
    /// <summary>
    /// One report of a dialog's report drop-down (ReportDropDownManagerBase): named as the report;
    /// its command runs the report for the item it is given, limited by the options the manager
    /// makes of that item (e.g. "room-number=1.01").
    /// </summary>
    public class ReportDropDownViewModel<T> : IReportDropDownViewModel
    {
        private readonly ReportDescriptor report;
        private readonly Func<T, string> getItemLimitation;
        private readonly IReportGenerator reportGenerator;

        public ReportDropDownViewModel(ReportDescriptor report, Func<T, string> getItemLimitation, IReportGenerator reportGenerator)
        {
            this.report = report;
            this.getItemLimitation = getItemLimitation;
            this.reportGenerator = reportGenerator;
            Command = new DelegateCommand(Run, parameter => parameter is T);
        }

        public ICommand Command { get; }

        public string Name => report.Report.Name;

        private void Run(object parameter)
        {
            if (parameter is T item)
            {
                reportGenerator.Generate(report.Report.Id, getItemLimitation(item));
            }
        }
    }
}
