#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using Torvoza.Galtenix.Language;

namespace Integration.Excel
{
    /// <summary>
    /// Works with Excel COM applications through late binding.
    /// </summary>
    public partial class ExcelWrapperBase : IExcelWrapper2, IExcelWrapperClr, IExcelWrapperBase, IDisposable, IExcelImport
    {
        #region Public Constants

        public const int CellDataMaxLengthVersion10 = 890;
        public const int CellDataMaxLengthVersion11 = 32767;
        public const int DefaultColumnStartData = 1;
        public const int ExcelRight = -4152;
        public const double ExcelVersion11 = 11;

        /// <summary>
        /// The class [a-zA-z] spans the ASCII range from 'A' to 'z', so it also admits the six
        /// characters between 'Z' and 'a'.
        /// </summary>
        public const string CellIdRegularExpression = @"^([a-zA-z]+)([0-9]+)$";
        /// <summary>
        /// Anchored only at the start, so any string that begins with a letter passes, even when
        /// digits or other characters follow.
        /// </summary>
        public const string ColumnIdRegularExpression = @"^([a-zA-z]+)";
        public const string IllegalCharacterReplacement = "-";

        #endregion Public Constants

        #region Constructors

        public ExcelWrapperBase()
        {
        }

        #endregion Constructors

        #region Public Properties

        public bool AllowUserControl { get; set; } = true;

        public virtual string DataStartCell
        {
            set
            {
                // Check, if "NULL" was transmitted as start cell. In this case, we return without doing anything
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Find the column and row addresses in the parameter
                Regex attributeSyntax = new Regex(CellIdRegularExpression);
                Match attributeMatch = attributeSyntax.Match(value);
                if (!attributeMatch.Success)
                {
                    MessageBox.Show(string.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), value), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                GroupCollection groups = attributeMatch.Groups;
                // A successful match of the two-group pattern always has three groups (the whole
                // match plus two captures); this check keeps the indexing below within range.
                if (groups.Count != 3)
                {
                    MessageBox.Show(String.Format(Language.GetLang("LANG_INVALID_DATA_START_CELL_PROVIDED"), value), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Calculate offsets for column and row - the exported data should start here
                this.OffsetColumnStart = ExcelWrapperBase.ColumnNumberFromAddress(groups[1].Value) - 1;
                // The row part is pure digits, but a very long value can still overflow Int32 and
                // throw.
                this.OffsetRowStart = Int32.Parse(groups[2].Value) - 1;
            }
        }

        public int DataStartColumn
        {
            get
            {
                // DataStartColumn is the one-based view of the zero-based column offset; the two
                // properties share one field.
                return this.OffsetColumnStart + 1;
            }
            set
            {
                this.OffsetColumnStart = value - 1;
            }
        }

        public virtual int HeaderRowStart
        {
            set
            {
                this.headerRowStart = value;
            }
        }

        public int OffsetColumnStart
        {
            get
            {
                return this.offsetColumnStart;
            }
            set
            {
                this.offsetColumnStart = value;
            }
        }

        public virtual int OffsetRowStart
        {
            set
            {
                this.offsetRowStart = value;
            }
        }

        /// <summary>
        /// Find out the sheets' names in the current workbook.
        /// The user will select one (or more) by its/theirs name(s).
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Used in Vulcan-code, can't change")]
        public string[] SheetNames
        {
            get
            {
                List<String> sheets = new List<string>();
                dynamic e = excelApp;

                dynamic esheets = e.Sheets;
                int numsheets = (int)esheets.Count;
                for (int i = 0; i < numsheets; i++)
                {
                    // COM collections are one-based, hence i + 1.
                    dynamic esheet = esheets.Item[i + 1];
                    // Excel reports a visible sheet as -1 (true); hidden and very hidden sheets
                    // are left out.
                    if (esheet != null && esheet.Visible == -1)
                    {
                        sheets.Add(esheet.Name);
                    }
                }
                return sheets.ToArray();
            }
        }

        /// <summary>
        /// Set the number (index) of the sheet that will receive the exported data.
        /// </summary>
        public virtual int SheetNumber
        {
            set
            {
                this.sheetNumber = value;
            }
        }

        public virtual CultureInfo UserCulture
        {
            get
            {
                return this.userCulture;
            }
        }

        /// <summary>
        /// Find out which version of Excel was installed on the user's workstation.
        /// </summary>
        public virtual int Version
        {
            get
            {
                // The version string is read under en-US so the '.' separator and the parse do not
                // depend on the user's culture; the user culture is restored afterwards.
                this.UseDefaultCulture();

                string versionString = excelApp.Version;
                // Only the major part before the first '.' is kept. With no '.', IndexOf returns
                // -1 and Substring throws.
                versionString = versionString.Substring(0, versionString.IndexOf('.'));

                this.UseUserCulture();

                // The user culture is already back in place here, so a parse failure does not
                // leave en-US active.
                return Int32.Parse(versionString);
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Converts a column number (e.g. 6) to an address in a spreadsheet
        /// (e.g. F for the column number above)
        /// </summary>
        /// <param name="columnNumber">a positive integer</param>
        /// <returns>an address consisting of 1 to 3 letters</returns>
        public static string ColumnAddressFromNumber(int columnNumber)
        {
            int c = columnNumber;
            string column = string.Empty;

            while (c > 0)
            {
                // Bijective base-26 with no zero digit: subtracting 1 maps A..Z to 0..25. Example:
                // 28 -> a=1 gives "B", c=(28-1)/26=1 -> a=0 gives "A", result "AB". Zero or
                // negative input returns an empty string.
                int a = (c - 1) % 26;
                column = Convert.ToChar(65 + a).ToString(CultureInfo.InvariantCulture) + column;
                // Subtracting a before dividing removes the current digit exactly, so the division
                // never leaves a remainder.
                c = (c - a) / 26;
            }

            return column;
        }

        /// <summary>
        /// Converts a column address in a spreadsheet
        /// (e.g. F for the column number above) to
        /// the column number (e.g. 6)
        /// </summary>
        /// <param name="colAdress">an uppercase address consisting of 1 to 3 letters from A to Z</param>
        /// <returns>a positive integer</returns>
        public static int ColumnNumberFromAddress(string colAdress)
        {
            int resultColNumber = 0;
            int currentMultiplier = 1;
            // Upper-casing lets lower-case input from the start-cell pattern convert the same as
            // capitals.
            colAdress = colAdress.ToUpper();

            for (int i = colAdress.Length - 1; i >= 0; i--)
            {
                // Each letter counts 1..26 (A=1), weighted by powers of 26 from the right: "AB" =
                // 1*26 + 2 = 28. Characters outside A-Z are not rejected and yield out-of-range
                // values.
                resultColNumber += (colAdress[i] - 65 + 1) * currentMultiplier;
                currentMultiplier *= 26;
            }

            return resultColNumber;
        }

        /// <summary>
        /// Creates a table in a new Excel-spreadsheet.
        /// </summary>
        /// <param name="header">3 x n matrix containing titleName, Description, GaltenixIdentifier</param>
        /// <param name="values">An array containing the values to be exported</param>
        /// <param name="title">String containing the table's title</param>
        /// <param name="formats">Defines data types for formatting</param>
        /// <returns>true on success, false otherwise</returns>
        public static bool ExportToExcel(string[,] header, object[,] values, string title, string[] formats = null)
        {
            // Disposal releases the COM objects on every path, including the early returns after
            // failures.
            using (ExcelWrapperBase interopExcel = new ExcelWrapperBase())
            {
                try
                {
                    interopExcel.StartExcel();
                }
                catch(ExcelWrapperException wex)
                {
                    MessageBox.Show(wex.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                try
                {
                    // The title goes in row 2 and the generator note and timestamp in rows 3 and
                    // 4, above the header, which starts in row 6 by default.
                    interopExcel.FillText(title, 2, 14, true);

                    interopExcel.FillText(Language.GetLang("LANG_GENERATED_BY_GALTENIX"), 3, 8);
                    // The invariant culture keeps the timestamp format the same for every user.
                    interopExcel.FillText(DateTime.Now.ToString(CultureInfo.InvariantCulture), 4, 8);

                    // default location for populating data is A6
                    int lastrow = interopExcel.FillHeader(header);

                    if (formats != null)
                    {
                        // Formats have to be applied from the header's last row, so FillHeader
                        // must run first. values must not be null here, because its row count sets
                        // the formatted range.
                        interopExcel.FormatColumns(formats, lastrow, 0, values.GetUpperBound(0) + 1);
                    }

                    interopExcel.FillData(values, lastrow);
                    
                    interopExcel.ShowExcel();

                    return true;
                }
                catch (ExcelWrapperException wex)
                {
                    string message = wex.Message;
                    // Adding the inner exception's message shows the underlying COM error text
                    // together with the wrapper's message.
                    if (wex.InnerException != null)
                    {
                        message += $"\n\n{wex.InnerException.Message}";
                    }

                    MessageBox.Show(message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                    
                    return false;
                }
            }
        }

        /// <summary>
        /// Determine if the given string can be used as an Excel column identifier, e.g.
        /// A, B, C, D, E, ..., Z, AA, AB, AC, ...
        /// </summary>
        /// <param name="columnId"></param>
        /// <returns></returns>
        public static bool IsValidColumnId(string columnId)
        {
            if (string.IsNullOrEmpty(columnId))
            {
                return false;
            }

            Regex attributeSyntax = new Regex(ColumnIdRegularExpression);
            return attributeSyntax.Match(columnId).Success;
        }

        public virtual void CleanUpExcel()
        {
            this.ReleaseExcelObjects();
            ComHelper.CleanComObjects();
        }

        public bool SheetExists(string sheetName)
        {
            // A sheet exists exactly when the lookup returns a sheet rather than null.
            return this.GetTargetSheet(sheetName) != null;
        }

        #endregion Public Methods

        #region Private Fields

        private readonly CultureInfo defaultCulture = new CultureInfo("en-US");

        /// <summary>
        /// One-based row where the header begins, matching the default data location A6.
        /// </summary>
        private int headerRowStart = 6;
        private int currentHeaderPos = 1;

        private string filePath = string.Empty;

        /// <summary>
        /// -1 means no target sheet number has been set.
        /// </summary>
        private int sheetNumber = -1;

        private dynamic excelApp = null;
        private dynamic workbooks = null;
        private dynamic worksheet = null;
        private dynamic defaultWorksheet = null;

        private CultureInfo userCulture = null;

        private int offsetColumnStart = 0;
        private int offsetRowStart = 0;

        private bool openReadOnly = false;

        private double currentExcelVersion = 0;

        #endregion Private Fields
    }
}
