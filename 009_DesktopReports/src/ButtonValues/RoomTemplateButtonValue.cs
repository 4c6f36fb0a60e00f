/*
 * Holds a room-number selection as RoomTemplate objects from a dialog or as a raw string, under
 * the key "room-number". Unlike the other button values, it takes its command id from the caller,
 * so one class can back any command that picks room templates. The string form wins when
 * non-empty, SetTextValue discards the objects, and IsEmpty needs both forms empty.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class RoomTemplateButtonValue : ButtonValue
    {
        private RoomTemplateButtonValue(string commandId, IEnumerable<RoomTemplate> roomTemplates, string roomTemplatesAsString)
            : base(commandId)
        {
            RoomTemplates = roomTemplates;
            RoomTemplatesAsString = roomTemplatesAsString;
        }

        public IEnumerable<RoomTemplate> RoomTemplates { get; private set; }
        public string RoomTemplatesAsString { get; private set; }
        public override string Key { get { return "room-number"; } }

        public override string Label
        {
            get
            {
                if (!RoomTemplatesAsString.IsNullOrEmpty())
                {
                    return RoomTemplatesAsString;
                }

                if (!RoomTemplates.IsNullOrEmpty())
                {
                    // Numbers are joined with a bare "," and ReportOptionValue returns Label
                    // unchanged, so templates numbered 101 and 102 both display and send
                    // "101,102".
                    return string.Join(",", RoomTemplates.Select(r => r.RoomFunctionNumber));
                }

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get { return Label; }
        }

        public override bool IsEmpty
        {
            get { return RoomTemplatesAsString.IsNullOrEmpty() && RoomTemplates.IsNullOrEmpty(); }
        }

        public static RoomTemplateButtonValue FromDialogSelection(string commandId, IEnumerable<RoomTemplate> roomTemplates)
        {
            return new RoomTemplateButtonValue(commandId, roomTemplates, null);
        }

        public static RoomTemplateButtonValue FromStringValue(string commandId, string roomTemplatesAsString)
        {
            return new RoomTemplateButtonValue(commandId, null, roomTemplatesAsString);
        }

        public override void SetTextValue(string textValue)
        {
            RoomTemplates = null;
            RoomTemplatesAsString = textValue;
        }
    }
}
