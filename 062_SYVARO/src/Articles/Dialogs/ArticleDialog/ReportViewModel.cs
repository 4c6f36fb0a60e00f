/*
 * Wraps one report as a clickable entry, exposing its name and built-in flag and a command that
 * generates the report for the article passed as the command parameter.
 */
using System.Windows.Input;
using Domain;
using Frontend.Infrastructure.Commands;
using Desktop.Common.Reports;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class ReportViewModel
    {
        private readonly Report report;
        private readonly string options;
        private readonly IReportGenerator reportGenerator;

        public ReportViewModel(Report report, string options, IReportGenerator reportGenerator)
        {
            this.report = report;
            this.options = options;
            this.reportGenerator = reportGenerator;

            this.Command = new DelegateCommand(this.GenerateReport);
        }

        public bool BuiltIn
        {
            get { return this.report.BuiltIn; }
        }

        public string Name
        {
            get { return this.report.Name; }
        }

        /// <summary>
        ///     Invoked when the report is clicked
        /// </summary>
        public ICommand Command { get; private set; }

        /// <summary>
        /// Does nothing unless the parameter is a Domain.Article. Otherwise it appends the article
        /// number to the stored options and passes the result with the report id to the generator.
        /// For example, options "lang=en" and number 1042 give "lang=en&amp;article-number=1042".
        /// </summary>
        private void GenerateReport(object param)
        {
            var article = param as Domain.Article;

            if (article != null)
            {
                this.reportGenerator.Generate(
                    this.report.Id,
                    string.Format("{0}&article-number={1}", this.options, article.Number));
            }
        }
    }
}
