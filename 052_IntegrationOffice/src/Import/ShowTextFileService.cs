/*
 * Writes a localized failure heading and the given text to a new UTF-8 temp file with a GUID name,
 * then asks the system to open it.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using Languages;

namespace Integration.Office.Import
{
    public class ShowTextFileService : IShowTextFileService
    {
        public void ShowText(string text)
        {
            var filename = Path.GetTempPath() + System.Guid.NewGuid() + ".txt";
            using (var stream = new FileStream(filename, FileMode.Create))
            using (var writer = new StreamWriter(stream, Encoding.UTF8))
            {
                writer.Write(Language.GetLang("LANG_IMPORT_FAILED") + ".");
                writer.Write(System.Environment.NewLine);
                writer.Write(text);
            }
            // This runs after the using blocks, so the writer has flushed and closed the file
            // before it is opened.
            Process.Start(filename);
        }
    }
}
