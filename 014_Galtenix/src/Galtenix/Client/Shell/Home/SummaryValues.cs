/*
 * Turns the project summary pairs from the reports service into display rows, translating each key
 * through the language table and keeping its decimal value.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.ViewModel;
using Domain.Services.Reports;
using Languages;

namespace Galtenix.Client.Shell.Home
{
    class SummaryValue
    {
        public string Key { get; set; }

        public decimal Value { get; set; }
    }

    internal class SummaryViewModel : ViewModelBase
    {
        private readonly ISummaryReports summaryReports;

        public SummaryViewModel(ISummaryReports summaryReports)
        {
            this.summaryReports = summaryReports;
        }

        /// <summary>
        /// Calls the reports service again on every read.
        /// </summary>
        public IEnumerable<SummaryValue> Values => GetValues();

        private IEnumerable<SummaryValue> GetValues()
        {
            // Each pair's key is treated as a language key. ToList fixes the result, so the
            // binding gets a snapshot.
            return summaryReports.ProjectSummaryValues().Select(pair => new SummaryValue
                                                                            {
                                                                                Key = Language.GetLang(pair.Key),
                                                                                Value = pair.Value
                                                                            }).ToList();
        }
    }
}
