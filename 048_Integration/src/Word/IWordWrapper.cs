/*
 * Contract for driving Word: start it, build a range of text, headers and paragraphs, convert it
 * to a table, then show it or quit.
 */
namespace Integration.Word
{
    using System;

    public interface IWordWrapper : IDisposable
    {
        void AddParagraphToRange(string text);

        void AppendBoldText(string text);

        void AppendHeader(string text, int style);

        void AppendText(string text);

        void BeginRange();

        void FillHeaderFooter(string headerText, string footerText);

        /// <summary>
        /// Defaults are compiled into each caller.
        /// </summary>
        void RangeToTable(string separator = "\t", int format = 16, bool autofit = false);

        void Show();

        void Start();

        void Quit(bool force);
    }
}
