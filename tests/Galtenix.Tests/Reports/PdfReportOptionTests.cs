/*
 * Exercises the PDF report view models. The first test parses a static-choice string, loads it
 * into PdfReportOptionViewModel, compares what the model returns for generating and for saving,
 * then restores. The second test wires PdfReportContentViewModel to a one-field window cache and
 * to a report selected on the dialog's mediator, edits the field and runs the details dialog's
 * RestoreCommand. The nested classes supply only the factories and caches those constructors ask
 * for.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports;
using Desktop.Reports.Enums;
using Desktop.Reports.Toolbar;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Xunit;

namespace Galtenix.Tests.Reports
{
    public class PdfReportOptionTests
    {
        // A PDF report's print options live in its static choices beside options no field shows.
        // They come back on the options page; generating sends only what was changed (the report
        // server reads the saved ones; a saved one turned off is cleared), saving writes them all and keeps the other options.
        [Fact]
        public void Print_options_come_back_from_the_report_and_only_changes_are_sent()
        {
            // No field caches are passed, so room-filter has no field to bind to and travels with
            // the print options in StaticFieldsWithoutGui.
            var choices = ReportUtils.SortStaticChoices("&report-title=Rooms&landscape=TRUE&paper-size=A3&room-filter=12", new FieldCache[0]);
            var options = new PdfReportOptionViewModel();
            options.SetPdfPrintOptions(null, choices.StaticFieldsWithoutGui);

            Assert.Equal("Rooms", options.ReportTitle);
            Assert.True(options.Landscape);
            Assert.Equal("A3", options.PaperSize);
            // The string holds no frontpage key, so the option stays off.
            Assert.False(options.Frontpage);

            options.Landscape = false;
            options.OutputFormat = "text/xml";
            var toGenerate = options.GetPdfPrintOptions(choices.StaticFieldsWithoutGui, false);
            // Turning off a saved TRUE is sent as NullParameter so the server clears it, and the
            // changed format is sent as is. The unchanged title and paper size are left out. The
            // keys are sorted because their order is not part of the rule.
            Assert.Equal(new[] { "landscape=" + ReportUtils.NullParameter, "output-format=text/xml" }, toGenerate.Select(o => o.Key + "=" + o.Value).OrderBy(o => o));

            var toSave = options.GetPdfPrintOptions(choices.StaticFieldsWithoutGui, true);
            Assert.Equal("Rooms", toSave["report-title"]);
            // When saving, an option that is off is left out rather than written false. The
            // non-print key room-filter is kept beside the print options.
            Assert.False(toSave.ContainsKey("landscape"));
            Assert.Equal("12", toSave["room-filter"]);

            // Restore brings back the values read from the report: Landscape true again, and the
            // format back to application/pdf because the string named none.
            options.Restore();
            Assert.True(options.Landscape);
            Assert.Equal("application/pdf", options.OutputFormat);
        }

        // The report dialog's Restore shows on the parameter page only; it sets the parameter fields back to the
        // report's saved values.
        [Fact]
        public void Restore_sets_the_parameter_fields_back_to_the_reports_values()
        {
            // One flag, group, element and field: the flag number R1 matches the report's
            // FlagNumber, and the label room-filter matches the static-choice key.
            var cache = new WindowCache("Report", true);
            var flag = new FlagCache(cache, "Rooms", "R1", true, 1, "");
            var group = new GroupCache(flag, "01", false, "", "Group", 1, 1, "");
            var element = new GroupElementCache(group, "01", "Element", "", 1, "", 0);
            var field = new FieldCache(element) { Type = FieldDataType.Text, Label = "room-filter" };
            element.AddField(field);
            group.AddGroupElement(element);
            flag.AddGroup(group);
            cache.AddFlag(flag);
            var scope = new Mediator("ReportDialog");
            // The remaining collaborators are passed as null.
            var content = new PdfReportContentViewModel(scope, new PdfReportOptionViewModel(), Messenger.Create("test"), new Caches(cache),
                new Managers(), null, new NoButtons(), null, null, null, null, null, null);
            // Selecting the report on the dialog's scope gives the content model a saved value of
            // 12 for room-filter.
            scope.For<Report>().Selection.Set(new Report { Id = 1, FlagNumber = "R1", StaticChoices = "&room-filter=12" });
            var dialog = new PdfReportDetailsDialogViewModel(content);
            ((IReportFieldDataManager)content.FieldDataManagers[0]).GetOrCreateField(field).ValueAsObject = "99";

            // Restore must overwrite the edited 99 with the report's saved 12.
            dialog.RestoreCommand.Execute(null);

            Assert.Equal("12", ((IReportFieldDataManager)content.FieldDataManagers[0]).GetOrCreateField(field).ValueAsObject);
        }

        /// <summary>
        /// Hands out a new ReportFieldDataManager on each call.
        /// </summary>
        class Managers : IFieldDataManagerFactory
        {
            public IReportFieldDataManager GetReportFieldDataManager() => new ReportFieldDataManager();
        }

        /// <summary>
        /// Every button list is empty, so the dialog gets no toolbar buttons.
        /// </summary>
        class NoButtons : IReportToolbarButtonsFactory
        {
            public IEnumerable<IToolbarButtonViewModel> GetToolbarButtons(Report pdfReport) => new IToolbarButtonViewModel[0];
            public IEnumerable<IToolbarButtonViewModel> GetToolbarButtons(global::Domain.ExcelExport excelReport) => new IToolbarButtonViewModel[0];
            public IReadOnlyCollection<IToolbarButtonViewModel> GetReportLevelButtons(ReportLevelButtons reportLevelButtons) => new IToolbarButtonViewModel[0];
        }

        /// <summary>
        /// Only the report window cache is given; every other window cache is null.
        /// </summary>
        class Caches : IWindowCacheProvider
        {
            public Caches(WindowCache reports) { ReportWindowCache = reports; }
            public WindowCache RdsWindowCache => null;
            public WindowCache ArticleTypeWindowCache => null;
            public WindowCache ArticleWindowCache => null;
            public WindowCache ArticleInstanceWindowCache => null;
            public WindowCache FunctionProgramWindowCache => null;
            public WindowCache SystemWindowCache => null;
            public WindowCache TenderWindowCache => null;
            public WindowCache ReportWindowCache { get; }
            public WindowCache MidafenWindowCache => null;
            public WindowCache RoomSurfaceTreatmentWindowCache => null;
        }
    }
}
