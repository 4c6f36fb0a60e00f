/*
 * Contract for driving Word: check installation, start, build text in a range, turn the range into
 * a table, set header and footer, show and quit. Dispose is a plain member, not IDisposable.
 */
namespace SybeTra.Integration.Office
{
    public interface IWordWrapperForVulcan
    {
        bool IsInstalled();
        void Dispose();
        void AddParagraphToRange(string text);
        void AppendBoldText(string text);
        void AppendHeader(string text, int style);
        void AppendText(string text);
        void BeginRange();
        void FillHeaderFooter(string headerText, string footerText);
        void RangeToTable(string separator, int format, bool autoFit);
        void Show();
        void Start();
        void Quit(bool force);
    }
}
