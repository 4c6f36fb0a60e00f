/*
 * Drives a Word document: start, show and quit it, build text in a range with headers and bold or
 * plain text, convert that range to a table, and set the header and footer.
 */
using System;

namespace Integration.Word
{
    public interface IWordWrapper : IDisposable
    {
        void AddParagraphToRange(string text);
        void AppendBoldText(string text);
        void AppendHeader(string text, int style);
        void AppendText(string text);
        void BeginRange();
        void FillHeaderFooter(string headerText, string footerText);
        void RangeToTable(string separator = "\t", int format = 16, bool autofit = false);
        void Show();
        void Start();
        void Quit(bool force);
    }
}
