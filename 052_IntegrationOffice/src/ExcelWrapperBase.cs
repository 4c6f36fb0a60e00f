/*
 * Wraps a late-bound Excel automation session held in dynamic COM fields, together with a
 * zero-based data start offset and culture handling. Static helpers convert between column letters
 * and one-based column numbers. SetDataStartCell uses them to turn a cell reference such as "C5"
 * into the column and row offsets. SheetNames walks the application's sheets and keeps only the
 * visible ones. Version calls UseDefaultCulture before it reads the version string and
 * UseUserCulture after it.
 */
namespace Integration.Office
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    using Integration.Concepts;
    using Integration.Office;

    using Languages;

    public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
    {
        #region Constants

        public const int CellDataMaxLengthVersion10 = 890;
        public const int CellDataMaxLengthVersion11 = 32767;
        public const int DefaultColumnStartData = 1;
        public const int ExcelLeft = -4131;
        public const int ExcelRight = -4152;
        public const double ExcelVersion11 = 11.0;

        /// <summary>
        /// Captures the letters and the digits separately, so "AB12" yields "AB" and "12".
        /// </summary>
        public const string CellIdRegularExpression = @"^([a-zA-z]+)([0-9]+)$";
        /// <summary>
        /// Allows one to three letters, so "XFD" passes and "ABCD" fails.
        /// </summary>
        public const string ColumnIdRegularExpression = @"^[a-zA-z]{1,3}$";
        public const string IllegalCharacterReplacement = "-";

        #endregion

        #region Fields

        private dynamic excelApp;
        private dynamic workbooks;
        private dynamic workbook;
        private dynamic worksheet;
        private dynamic defaultWorksheet;
        private CultureInfo userCulture;
        /// <summary>
        /// Zero-based, while DataStartColumn exposes the same value one-based.
        /// </summary>
        private int offsetColumnStart;
        private int offsetRowStart;
        private bool openReadOnly;
        private double currentExcelVersion;
        private string[] formats;

        #endregion

        #region Properties

        public ISpreadSheetWriter Writer => this;

        public int DataStartColumn
        {
            // An offset of 2 reads as column 3, and setting column 1 stores an offset of 0.
            get => OffsetColumnStart + 1;

            set => OffsetColumnStart = value - 1;
        }
                
        public int OffsetColumnStart
        {
            get => offsetColumnStart;
            set => offsetColumnStart = value;
        }

        public string[] SheetNames
        {
            get
            {
                var sheetNamesList = new System.Collections.Generic.List<string>();
                
                dynamic sheets = excelApp.Sheets;
                int sheetLength = sheets.Count;

                for (int i = 0; i < sheetLength; i++)
                {
                    // The COM Sheets collection is indexed from 1, so loop index 0 maps to
                    // Item[1].
                    var mySheet = sheets.Item[i + 1];

                    // In Excel, -1 marks a visible sheet, so hidden and very hidden sheets are
                    // left out of the result.
                    if (mySheet != null && mySheet.Visible == -1)
                    {
                        sheetNamesList.Add(mySheet.Name);
                    }
                }

                return sheetNamesList.ToArray();
            }
        }

        public virtual CultureInfo UserCulture => userCulture;
        
        public virtual int Version
        {
            get
            {
                UseDefaultCulture();

                string version = excelApp.Version;
                // Keeps only the major part, so "16.0" becomes "16" and then parses to 16.
                version = version.Substring(0, version.IndexOf('.'));

                UseUserCulture();
                return int.Parse(version);
            }
        }

        public bool IsStarted => excelApp != null;

        #endregion

        #region Methods

        /// <summary>
        /// Uses bijective base 26 with no zero digit. For 28, the remainder is 1, giving 'B', and
        /// the dividend becomes 1. The next remainder is 0, giving 'A', so the result is "AB". Zero
        /// or a negative number returns an empty string.
        /// </summary>
        public static string ColumnAddressFromNumber(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = string.Empty;

            while (dividend > 0)
            {
                var remainder = (dividend - 1) % 26;

                columnName = Convert.ToChar(65 + remainder).ToString(CultureInfo.InvariantCulture) + columnName;
                dividend = (dividend - remainder) / 26;
            }

            return columnName;
        }

        /// <summary>
        /// Weights each letter by its position from the right. For "AB", B adds 2*1 and A adds
        /// 1*26, giving 28. An empty string returns 0.
        /// </summary>
        public static int ColumnNumberFromAddress(string colAdress)
        {
            Int32 colAddress = 0;
            Int32 count = 1;
            colAdress = colAdress.ToUpperInvariant();

            for (int i = colAdress.Length - 1; i >= 0; i--)
            {
                colAddress += (colAdress[i] - 65 + 1) * count;
                count *= 26;
            }

            return colAddress;
        }

        public static bool IsValidColumnId(string columnId)
        {
            // Null or empty input is rejected before the regex runs.
            if (string.IsNullOrEmpty(columnId))
            {
                return false;
            }

            var regex = new Regex(ColumnIdRegularExpression);
            return regex.Match(columnId).Success;
        }

        public virtual void CleanUpExcel()
        {
            // The wrapper's own objects are released before the shared COM cleanup runs.
            ReleaseExcelObjects();
            ComHelper.CleanComObjects();
        }

        public virtual void SetDataStartCell(string cellId)
        {
            // An empty reference leaves the offsets unchanged and shows no message.
            if (string.IsNullOrEmpty(cellId))
            {
                return;
            }

            var regex = new Regex(CellIdRegularExpression);
            Match match = regex.Match(cellId);

            if (!match.Success)
            {
                System.Windows.MessageBox.Show(
                    string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), cellId),
                    Language.GetLang("LANG_ERROR"),
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);

                return;
            }

            GroupCollection groups = match.Groups;

            // A successful match holds the whole match plus the two captures, three groups in all.
            if (groups.Count != 3)
            {
                System.Windows.MessageBox.Show(
                    string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), cellId),
                    Language.GetLang("LANG_ERROR"),
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);

                return;
            }

            // Converts one-based parts to zero-based offsets, so "C5" gives a column offset of 2
            // and a row offset of 4.
            OffsetColumnStart = ColumnNumberFromAddress(groups[1].Value) - 1;
            SetOffsetRowStart(int.Parse(groups[2].Value) - 1);
        }

        public virtual void SetHeaderRowStart(int rowNumber) => headerRowStart = rowNumber;

        public virtual void SetOffsetRowStart(int rowNumber) => offsetRowStart = rowNumber;

        public virtual void SetSheetNumber(int number) => sheetNumber = number;

        /// <summary>
        /// True when GetTargetSheet finds a sheet by that name.
        /// </summary>
        public bool SheetExists(string sheetName) => GetTargetSheet(sheetName) != null;

        #endregion
    }
}
