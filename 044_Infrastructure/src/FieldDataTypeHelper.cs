using System;
using Languages;

namespace Infrastructure
{
    /// <summary>
    /// Maps FieldDataType to its stored one-letter code and to localized labels.
    /// </summary>
    public static class FieldDataTypeHelper
    {
        #region  Class Methods

        /// <summary>
        /// Gets the database value for field data type.
        /// Do not use this to translate the field data type to human readable - use GetFieldDataTypeLabel instead.
        /// </summary>
        /// <param name="dataType">
        /// The field data type.
        /// </param>
        /// <returns>
        /// The database value.
        /// </returns>
        public static string GetFieldDatabaseValue(FieldDataType dataType)
        {
            // The codes are case-sensitive: "d" is Gui while "D" is MultiLineText, and "l" is
            // Logic.
            string res;
            switch (dataType)
            {
                case FieldDataType.Button:
                    res = "B";
                    break;
                case FieldDataType.ComboBox:
                    res = "R";
                    break;
                case FieldDataType.DateTime:
                    res = "P";
                    break;
                case FieldDataType.Gui:
                    res = "d";
                    break;
                case FieldDataType.Logic:
                    res = "l";
                    break;
                case FieldDataType.MultiLineText:
                    res = "D";
                    break;
                case FieldDataType.Number:
                    res = "N";
                    break;
                case FieldDataType.RichText:
                    res = "X";
                    break;
                case FieldDataType.Text:
                    res = "C";
                    break;
                // "Unknown type" is not a valid code; GetFieldDataType maps it to Unknown rather
                // than back to a real type.
                default:
                    res = "Unknown type";
                    break;
            }
            return res;
        }

        /// <summary>
        /// Gets the field data type.
        /// </summary>
        /// <param name="databaseValue">
        /// The database value.
        /// </param>
        /// <returns>
        /// The field data type.
        /// </returns>
        public static FieldDataType GetFieldDataType(string databaseValue)
        {
            // Must stay the exact inverse of GetFieldDatabaseValue; null or unmatched codes,
            // including differently cased ones, give Unknown.
            switch (databaseValue)
            {
                case "B":
                    return Infrastructure.FieldDataType.Button;

                case "R":
                    return Infrastructure.FieldDataType.ComboBox;

                case "P":
                    return Infrastructure.FieldDataType.DateTime;

                case "d":
                    return Infrastructure.FieldDataType.Gui;

                case "l":
                    return Infrastructure.FieldDataType.Logic;

                case "D":
                    return Infrastructure.FieldDataType.MultiLineText;

                case "N":
                    return Infrastructure.FieldDataType.Number;

                case "X":
                    return Infrastructure.FieldDataType.RichText;

                case "C":
                    return Infrastructure.FieldDataType.Text;

                default:
                    return Infrastructure.FieldDataType.Unknown;
            }
        }

        /// <summary>
        /// Gets the field data type label text to append to field name so user can see what data type a field is.
        /// For yes/no type, the text for yes/no is put in front of the label.
        /// </summary>
        /// <param name="dataType">
        /// The field data type to get label for.
        /// </param>
        /// <returns>
        /// The field data type label to append.
        /// </returns>
        public static string GetFieldDataTypeLabelToAppend(FieldDataType dataType)
        {
            // For Logic the yes/no text comes first, for example "(Yes/No) (Logic)" depending on
            // the translations.
            string labelToAppend = "(" + GetFieldDataTypeLabel(dataType) + ")";
            if (dataType == FieldDataType.Logic)
                labelToAppend = "(" + Language.GetLang("LANG_YESNO") + ") " + labelToAppend;

            return labelToAppend;
        }

        /// <summary>
        /// Gets the translated field data type label text.
        /// </summary>
        /// <param name="dataType">
        /// The data type to get label text for.
        /// </param>
        /// <returns>
        /// Returns translated text to used in user interface.
        /// </returns>
        public static string GetFieldDataTypeLabel(FieldDataType dataType)
        {
            // The label keys follow the stored codes, except Gui, which uses the D_SMALL key.
            switch (dataType)
            {
                case Infrastructure.FieldDataType.Logic:
                    return Language.GetLang("LANG_FIELDTYPES_L");
                case Infrastructure.FieldDataType.Gui:
                    return Language.GetLang("LANG_FIELDTYPES_D_SMALL");
                case Infrastructure.FieldDataType.Number:
                    return Language.GetLang("LANG_FIELDTYPES_N");
                case Infrastructure.FieldDataType.MultiLineText:
                    return Language.GetLang("LANG_FIELDTYPES_D");
                case Infrastructure.FieldDataType.Text:
                    return Language.GetLang("LANG_FIELDTYPES_C");
                case Infrastructure.FieldDataType.RichText:
                    return Language.GetLang("LANG_FIELDTYPES_X");
                case Infrastructure.FieldDataType.ComboBox:
                    return Language.GetLang("LANG_FIELDTYPES_R");
                case Infrastructure.FieldDataType.Button:
                    return Language.GetLang("LANG_FIELDTYPES_B");
                case Infrastructure.FieldDataType.DateTime:
                    return Language.GetLang("LANG_FIELDTYPES_P");
                default:
                    // Not translated, unlike the other labels.
                    return "Unknown type";
            }
        }

        #endregion
    }
}
