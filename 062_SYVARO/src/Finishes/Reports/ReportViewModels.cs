/*
 * Supplies the reports offered for room occurrences of one equipment list type and turns a
 * selection into a report run. OccurrencesInRoomReportManager loads the reports whose flag number
 * is in the given list, sorted by BuiltIn and then by Name. It drops reports whose static choices
 * limit them to other equipment list types and wraps each remaining one in a ReportViewModel the
 * first time Reports is read. Each ReportViewModel's command passes the report id, plus an options
 * string with the equipment list selection and the room number, to the report generator.
 */
namespace SYVARO.Finishes.Reports
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using Domain;
    using Frontend.Infrastructure.Commands;
    using Infrastructure.ORM;
    using Torvoza.Galtenix.ORM;
    using Desktop.Common.Reports;

    public class OccurrencesInRoomReportManager : IReportManager
    {
        /// <summary>
        /// Each value includes its own quotes because flagNumbers is passed unchanged to the In
        /// filter.
        /// </summary>
        public const string FLAG_NUMBERS_ROOM_OCCURRENCES = "'25'";
        public const string FLAG_NUMBERS_ROOM_TEMPLATE_OCCURRENCES = "'31'";
        public const string FLAG_NUMBERS_ITEM_TEMPLATE_OCCURRENCES = "'46'";

        private readonly string flagNumbers;
        private readonly int equipmentListTypeId;
        private readonly IReportGenerator reportGenerator;
        /// <summary>
        /// Filled by the Reports getter on first read and reused after that.
        /// </summary>
        private IEnumerable<ReportViewModel> reports;

        public OccurrencesInRoomReportManager(int equipmentListTypeId, string flagNumbers, IReportGenerator reportGenerator)
        {
            this.equipmentListTypeId = equipmentListTypeId;
            this.flagNumbers = flagNumbers;
            this.reportGenerator = reportGenerator;
        }

        /// <summary>
        /// The first read queries the database; later reads return the cached list, even when it is
        /// empty, because an empty list is not null.
        /// </summary>
        public IEnumerable<ReportViewModel> Reports => this.reports ?? (this.reports = this.LoadReports());

        private IEnumerable<ReportViewModel> LoadReports()
        {
            // ToList fixes the result, so the query and the filtering each run only once.
            return
                this.LoadReportsFromDb()
                    .Where(this.IsReportMatchingEquipmentListType)
                    .Select(
                        report =>
                        new ReportViewModel(report, string.Format("&equipment-list-selection={0}", this.equipmentListTypeId), this.reportGenerator))
                    .ToList();
        }

        private bool IsReportMatchingEquipmentListType(Report report)
        {
            // If the report's static choices contain &equipment-list-selection=2,3,..., the list must contain this equipment list type.
            if (report.StaticChoices.Contains("&equipment-list-selection="))
            {
                // The match stops at the next '&' or at the end of the string. For
                // "&equipment-list-selection=2,3&x=1" with type 3 the result is true.
                var regex = new Regex(@"equipment-list-selection=([^&]*)");
                // Each split entry must equal the id text exactly, so a list written as "2, 3"
                // with a space does not match type 3.
                return regex.Match(report.StaticChoices).Groups[1].ToString().Split(',').Any(i => i.Equals(this.equipmentListTypeId.ToString()));
            }

            // Reports without an equipment-list-selection choice apply to every type.
            return true;
        }

        private IEnumerable<Report> LoadReportsFromDb()
        {
            // Sorting puts reports with BuiltIn false before those with BuiltIn true, then orders
            // each group by name.
            return
                new DbItemMapperBuilder<Report>()
                    .Filter(f => f.Where(r => r.FlagNumber).In(this.flagNumbers))
                    .Get()
                    .OrderBy(r => r.BuiltIn)
                    .ThenBy(r => r.Name);
        }
    }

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
            this.SelectionCommand = new DelegateCommand(this.GenerateReport);
        }

        public bool BuiltIn => this.report.BuiltIn;

        public string Name => this.report.Name;

        public ICommand SelectionCommand { get; private set; }

        /// <summary>
        /// Runs through SelectionCommand; a parameter that is not an AbstractRoom, null included,
        /// does nothing. For example, options "&amp;equipment-list-selection=3" with room number
        /// 1.01 give "&amp;equipment-list-selection=3&amp;room-number=1.01".
        /// </summary>
        private void GenerateReport(object param)
        {
            var room = param as AbstractRoom;
            if (room != null)
            {
                this.reportGenerator.Generate(this.report.Id, string.Format("{0}&room-number={1}", this.options, room.RoomFunctionNumber));
            }
        }
    }
}
