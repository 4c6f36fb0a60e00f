/*
 * A disposable spreadsheet session that can start, show and open a file, and exposes a writer.
 */
using System;

namespace Integration.Office
{
    public interface ISpreadSheet : IDisposable
    {
        ISpreadSheetWriter Writer { get; }

        void StartExcel();
        void ShowExcel();

        bool SetFilePathToOpen(string newFilePath, bool readOnly);

    }
}
