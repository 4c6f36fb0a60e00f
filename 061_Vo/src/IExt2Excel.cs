/// <summary>
/// Declares the contracts that list exporters, Excel and Word back ends and progress reporters
/// share. IExcelWrapper is set up through write-only properties such as the start cell, header row,
/// row offset and sheet number. Its methods then start or open Excel, fill header, data and text,
/// format columns, show the result and clean up or quit.
/// </summary>
public interface IExcelWrapper {
    string DataStartCell {
        set;
    }
    void CleanUpExcel();
    int HeaderRowStart {
        set;
    }
    int OffsetRowStart {
        set;
    }
    void ShowExcel();
    void FillData(Vulcan.__Array aData, int nStartRow);
    int FillHeader(Vulcan.__Array aHeader, bool lBold, bool lItalic, bool lWrapText, int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex);
    System.Globalization.CultureInfo UserCulture {
        get;
    }
    int SheetNumber {
        set;
    }
    int Version {
        get;
    }
    void FillText(string cText, int nRow, int nFontSize);
    void FillText(string cText, int nRow, int nFontSize, bool lBold);
    void FormatColumns(Vulcan.__Array aFormats, int nOffsetCols, int nStartRow, int nRows);
    void FormatDynDataHeader(int nColumn);
    bool IsCellsInRangeMerged(int nRow, int nFromCol, int nToCol);
    void Quit();
    bool SetFilePathToOpen(string cFilePath, bool lReadOnly);
    bool TryStartExcel();
}
/// <summary>
/// Each export has a parameterless entry point and a worker that receives the writer and a numeric
/// header style.
/// </summary>
public interface IExport2Excel {
    bool Export2Excel();
    bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle);
}
public interface IExport2Word {
    bool Export2Word();
    bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle);
}
/// <summary>
/// A progress reporter is first given a from/to span and a unit size, then advanced with a caption
/// or by an explicit difference.
/// </summary>
public interface IProgress {
    void AdvanceAndProgress(string cText);
    void Initialize(int nFrom, int nTo, int nUnitSize);
    void IncrementProgressBy(int nDifference);
}
