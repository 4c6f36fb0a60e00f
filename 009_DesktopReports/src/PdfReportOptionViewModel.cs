using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using Domain;
using Frontend.WPF.ViewModel;

namespace Desktop.Reports
{
    /// <summary>
    /// Print option page of a PDF report (the "more options" of the VO PDFOptionWindow): title,
    /// subtitle, paper size, output format, landscape, front page and hidden selection, read from
    /// and written to the report's options under the same keys.
    /// </summary>
    public class PdfReportOptionViewModel : ViewModelBase
    {
        public const string TitleKey = "report-title";
        public const string SubtitleKey = "report-subtitle";
        public const string PaperSizeKey = "paper-size";
        public const string OutputFormatKey = "output-format";
        public const string LandscapeKey = "landscape";
        public const string FrontpageKey = "frontpage";
        public const string NoSelectionKey = "no-selection";

        private static readonly string[] PrintOptionKeys = { TitleKey, SubtitleKey, PaperSizeKey, OutputFormatKey, LandscapeKey, FrontpageKey, NoSelectionKey };

        private Dictionary<string, string> savedOptions = new Dictionary<string, string>();
        private string reportTitle;
        private string reportSubtitle;
        private string paperSize;
        private string outputFormat;
        private bool landscape;
        private bool frontpage;
        private bool hideSelection;

        public PdfReportOptionViewModel()
        {
            Restore();
        }

        public IList<string> PaperSizes { get; } = new[] { "A3", "A4", "Ledger", "Letter", "Tabloid" };

        /// <summary>Display text and the value the output-format option holds.</summary>
        public IList<KeyValuePair<string, string>> OutputFormats { get; } = new[]
        {
            new KeyValuePair<string, string>("PDF", "application/pdf"),
            new KeyValuePair<string, string>(Languages.Language.GetLang("LANG_RTF_FORMAT"), "application/rtf"),
            new KeyValuePair<string, string>("XML", "text/xml"),
            new KeyValuePair<string, string>(Languages.Language.GetLang("LANG_PDF_BATCH"), "PDF-batch")
        };

        public string ReportTitle { get => reportTitle; set { reportTitle = value; Notify(); } }
        public string ReportSubtitle { get => reportSubtitle; set { reportSubtitle = value; Notify(); } }
        public string PaperSize { get => paperSize; set { paperSize = value; Notify(); } }
        public string OutputFormat { get => outputFormat; set { outputFormat = value; Notify(); } }
        public bool Landscape { get => landscape; set { landscape = value; Notify(); } }
        public bool Frontpage { get => frontpage; set { frontpage = value; Notify(); } }
        public bool HideSelection { get => hideSelection; set { hideSelection = value; Notify(); } }

        /// <summary>
        /// Takes the report's options that have no field in its flag; the print options among them
        /// are shown, the rest are kept as they are.
        /// </summary>
        public void SetPdfPrintOptions(Report report, Dictionary<string, string> staticFieldsWithoutGui)
        {
            savedOptions = staticFieldsWithoutGui ?? new Dictionary<string, string>();
            Restore();
        }

        /// <summary>
        /// Back to the report's saved print options; what the report does not set gets the VO
        /// window's default (the default printer's paper, PDF, all switches off).
        /// </summary>
        public void Restore()
        {
            ReportTitle = Saved(TitleKey) ?? string.Empty;
            ReportSubtitle = Saved(SubtitleKey) ?? string.Empty;
            PaperSize = Saved(PaperSizeKey) ?? GetDefaultPaperSize();
            OutputFormat = Saved(OutputFormatKey) ?? "application/pdf";
            Landscape = IsTrue(Saved(LandscapeKey));
            Frontpage = IsTrue(Saved(FrontpageKey));
            HideSelection = IsTrue(Saved(NoSelectionKey));
        }

        /// <summary>
        /// The print options as "key=value" pairs; empty texts and switches that are off give no
        /// pair (as the VO window). To save, the report's other options without a field are kept
        /// too; to generate, only the print options that differ from the saved ones are sent, as
        /// the report server reads the saved ones itself (one that was saved and is now unset as ReportUtils.NullParameter).
        /// </summary>
        public Dictionary<string, string> GetPdfPrintOptions(Dictionary<string, string> staticFieldsWithoutGui, bool optionsToBeSaved)
        {
            var current = new Dictionary<string, string>();
            AddIfSet(current, TitleKey, ReportTitle);
            AddIfSet(current, SubtitleKey, ReportSubtitle);
            AddIfSet(current, PaperSizeKey, PaperSize);
            AddIfSet(current, OutputFormatKey, OutputFormat);
            AddIfSet(current, LandscapeKey, Landscape ? "TRUE" : null);
            AddIfSet(current, FrontpageKey, Frontpage ? "TRUE" : null);
            AddIfSet(current, NoSelectionKey, HideSelection ? "TRUE" : null);

            var saved = staticFieldsWithoutGui ?? new Dictionary<string, string>();
            if (!optionsToBeSaved)
            {
                var changed = current.Where(option => !saved.TryGetValue(option.Key, out var value) || value != option.Value)
                    .ToDictionary(option => option.Key, option => option.Value);
                // A saved print option that is now off or empty is sent as the null sentinel, so the saved value
                // is cleared rather than reused (as ReportUtils.DetermineFilterOptionsForReportGeneration does).
                foreach (var key in PrintOptionKeys.Where(key => saved.ContainsKey(key) && !current.ContainsKey(key)))
                {
                    changed.Add(key, ReportUtils.NullParameter);
                }
                return changed;
            }
            foreach (var option in saved.Where(option => !PrintOptionKeys.Contains(option.Key)))
            {
                current.Add(option.Key, option.Value);
            }
            return current;
        }

        private string Saved(string key)
        {
            return savedOptions.TryGetValue(key, out var value) ? value : null;
        }

        private static bool IsTrue(string value)
        {
            return string.Equals(value, bool.TrueString, System.StringComparison.OrdinalIgnoreCase);
        }

        private static void AddIfSet(Dictionary<string, string> options, string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                options.Add(key, value);
            }
        }

        private static string GetDefaultPaperSize()
        {
            try
            {
                return new PrintDocument().DefaultPageSettings?.PaperSize.Kind.ToString() ?? "A4";
            }
            catch (System.Exception)
            {
                return "A4";
            }
        }
    }
}
