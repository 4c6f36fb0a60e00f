/*
 * Records the room-list column choice for a report under the key "xsl-template", as a set of
 * IReportField objects, an XSL template string, or both. Only the template string is ever sent as
 * the option value; the field list affects just Label and IsEmpty. SetTextValue replaces both with
 * the given text and no fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Desktop.Reports.Commands;
using Languages;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class RoomListColumnsButtonValue : ButtonValue
    {
        private RoomListColumnsButtonValue(IEnumerable<IReportField> reportFields, string xslTemplate)
            : base(ReportCommands.ChooseRoomListColumns)
        {
            ReportFields = reportFields;
            XslTemplate = xslTemplate;
        }

        public IEnumerable<IReportField> ReportFields { get; private set; }
        public string XslTemplate { get; private set; }
        public override string Key { get { return "xsl-template"; } }

        public override string Label
        {
            get
            {
                // Either form makes the label the localized LANG_SELECTED text, and column names
                // are never listed.
                if (!XslTemplate.IsNullOrEmpty() || !ReportFields.IsNullOrEmpty())
                {
                    return Language.GetLang("LANG_SELECTED");
                }

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                // With fields but no template, IsEmpty is false yet this returns an empty string,
                // so only a value built with the two-argument FromDialogSelection, with
                // FromStringValue or after SetTextValue yields a non-empty option value.
                if (!XslTemplate.IsNullOrEmpty())
                {
                    return XslTemplate;
                }

                return string.Empty;
            }
        }

        public override bool IsEmpty
        {
            get { return XslTemplate.IsNullOrEmpty() && ReportFields.IsNullOrEmpty(); }
        }

        public static RoomListColumnsButtonValue FromDialogSelection(IEnumerable<IReportField> reportFields)
        {
            return new RoomListColumnsButtonValue(reportFields, null);
        }

        
        /// <summary>
        /// Despite its parameter name, the string passed here is stored as XslTemplate.
        /// </summary>
        public static RoomListColumnsButtonValue FromDialogSelection(IEnumerable<IReportField> reportFields, string reportFieldsAsString)
        {
            return new RoomListColumnsButtonValue(reportFields, reportFieldsAsString);
        }

        public static RoomListColumnsButtonValue FromStringValue(string reportFieldsAsString)
        {
            return new RoomListColumnsButtonValue(null, reportFieldsAsString);
        }


        public override void SetTextValue(string textValue)
        {
            ReportFields = null;
            XslTemplate = textValue;
        }
    }
}
