/*
 * Drives Word through COM late binding, keeping the application, one new document and a working
 * range in fields that every method shares. Start must run first, then BeginRange, before any
 * text, header or table call touches the range. Each Append method inserts at the range's end, and
 * Word widens the range to cover the inserted text. Dispose releases the range, then the document,
 * then the application, and runs the helper's general cleanup, but it does not call Quit.
 */
using System;
using System.Runtime.InteropServices;

namespace Integration.Word
{
    public class WordWrapper : IWordWrapper, IDisposable
    {
        #region Dispose

        private dynamic wordApp;
        private dynamic oRange;
        private dynamic oDocument;


        public bool IsInstalled()
        {
            // Only checks that the ProgID resolves to a type; no Word process is started.
            return ComHelper.GetTypeFromProgID("Word.Application") != null;
        }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseWordObjects();
            ComHelper.CleanComObjects();
        }

        private void ReleaseWordObjects()
        {
            ComHelper.FreeComObject(oRange);
            oRange = null;

            ComHelper.FreeComObject(oDocument);
            oDocument = null;

            ComHelper.FreeComObject(wordApp);
            wordApp = null;
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
        }

        #region Methods

        public void AddParagraphToRange(string text)
        {
            AppendText(text);
            oRange.InsertParagraphAfter();
        }

        public void AppendBoldText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // InsertAfter widens the range, so End read before and after brackets the new text.
            // For example, End at 10 and text "abc" gives 13, so 10–13 is set bold and then 12–13
            // is set back to plain.
            int start = oRange.End;
            AppendText(text);
            int end = oRange.End;
            //make it bold
            var range = oDocument.Range(start, end);
            range.Bold = 1;
            //make the rest unbold
            start = end - 1;
            range = oDocument.Range(start, end);
            range.Bold = 0;
        }

        public void AppendHeader(string text, int style)
        {
            // 0 collapses the range to its end, so the style set below applies only to the header
            // text inserted after it.
            object oCollapseEnd = 0;
            oRange.Collapse(ref oCollapseEnd);
            AppendText(text);
            object oStyle = style;
            oRange.Style = oStyle;
            AddParagraphToRange(string.Empty);
            // Collapsing again after the paragraph mark makes the next appended text start after
            // the header.
            oRange.Collapse(ref oCollapseEnd);
        }

        public void AppendText(string text)
        {
            oRange.InsertAfter(text);
        }

        public void BeginRange()
        {
            // All later Append calls grow this range, so they fail with a null range if this step
            // is skipped.
            oRange = wordApp.Selection.Range;
        }

        public void FillHeaderFooter(string headerText, string footerText)
        {
            // Only the first section and its header and footer at index 1 are written, and a null
            // or empty text leaves that part unchanged.
            var section = oDocument.Sections;
            var sectionItem = section[1];

            if (!string.IsNullOrEmpty(headerText))
            {
                var header = sectionItem.Headers;
                var headerItem = header[1];
                var headerRange = headerItem.Range;
                headerRange.Text = headerText;

                ComHelper.FreeComObjects(header, headerItem, headerRange);
            }

            if (!string.IsNullOrEmpty(footerText))
            {
                var footer = sectionItem.Footers;
                var footerItem = footer[1];
                var footerRange = footerItem.Range;
                footerRange.Text = footerText;

                ComHelper.FreeComObjects(footer, footerItem, footerRange);
            }

            ComHelper.FreeComObjects(section, sectionItem);
        }

        public void RangeToTable(string separator, int format, bool autofit)
        {
            object sep;

            // A tab maps to Word's numeric separate-by-tabs value; any other separator string is
            // passed through as the separator character.
            if (separator == "\t")
                sep = 1;
            else
                sep = separator;

            object fmt = format;
            // The one autofit flag sets both the table behavior and AutoFit.
            object ab = autofit ? 1 : 0;
            object af = autofit ? 1 : 0;
            oRange.ConvertToTable(Separator: sep, Format: fmt, DefaultTableBehavior: ab, AutoFit: af);
        }

        public void Show()
        {
            wordApp.Visible = true;
        }

        public virtual void Start()
        {
            if (!IsInstalled())
            {
                throw new WordWrapperException(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_STARTING_WORD"));
            }

            try
            {
                var wordAppType = ComHelper.GetTypeFromProgID("Word.Application");
                wordApp = Activator.CreateInstance(wordAppType);
                // Reading a property makes a dead or refused server fail inside this catch.
                var version = wordApp.Version;
            }
            catch (COMException ex)
            {
                throw new WordWrapperException(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_STARTING_WORD"), ex);
            }

            try
            {
                wordApp.Documents.Add();
                oDocument = wordApp.ActiveDocument;
            }
            catch (Exception ex)
            {
                // Only cast and COM failures become WordWrapperException; any other exception is
                // rethrown unchanged.
                if (ex is InvalidCastException || ex is COMException)
                    throw new WordWrapperException(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_STARTING_WORD"), ex);

                throw;
            }

            if (oDocument == null)
            {
                throw new WordWrapperException(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_STARTING_WORD"));
            }
        }

        public void Quit(bool force)
        {
            // The argument is Word's save-changes option, so force true quits without saving.
            wordApp.Quit(!force);
        }

        #endregion
    }
}
