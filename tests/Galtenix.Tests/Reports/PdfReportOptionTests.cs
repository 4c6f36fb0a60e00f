using System.Linq;
using Desktop.Reports;
using Domain.DynGui;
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
            var choices = ReportUtils.SortStaticChoices("&report-title=Rooms&landscape=TRUE&paper-size=A3&room-filter=12", new FieldCache[0]);
            var options = new PdfReportOptionViewModel();
            options.SetPdfPrintOptions(null, choices.StaticFieldsWithoutGui);

            Assert.Equal("Rooms", options.ReportTitle);
            Assert.True(options.Landscape);
            Assert.Equal("A3", options.PaperSize);
            Assert.False(options.Frontpage);

            options.Landscape = false;
            options.OutputFormat = "text/xml";
            var toGenerate = options.GetPdfPrintOptions(choices.StaticFieldsWithoutGui, false);
            Assert.Equal(new[] { "landscape=" + ReportUtils.NullParameter, "output-format=text/xml" }, toGenerate.Select(o => o.Key + "=" + o.Value).OrderBy(o => o));

            var toSave = options.GetPdfPrintOptions(choices.StaticFieldsWithoutGui, true);
            Assert.Equal("Rooms", toSave["report-title"]);
            Assert.False(toSave.ContainsKey("landscape"));
            Assert.Equal("12", toSave["room-filter"]);

            options.Restore();
            Assert.True(options.Landscape);
            Assert.Equal("application/pdf", options.OutputFormat);
        }
    }
}
