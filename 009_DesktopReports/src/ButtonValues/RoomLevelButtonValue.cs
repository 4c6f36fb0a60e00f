/*
 * Carries the room-level choice for a report option, either as RoomLevel objects from a dialog or
 * as a raw string, and is bound to the ChooseRoomFunction command, whose id is "ChooseRoomLevel".
 * A non-empty string takes precedence in every getter, and SetTextValue drops the objects so typed
 * text replaces a dialog selection. IsEmpty is true only when both forms are null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands;
using Languages;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class RoomLevelButtonValue : ButtonValue
    {
        private RoomLevelButtonValue(IEnumerable<RoomLevel> roomLevels, string roomLevelsAsString)
            : base(ReportCommands.ChooseRoomFunction)
        {
            RoomLevels = roomLevels;
            RoomLevelsAsString = roomLevelsAsString;
        }

        public IEnumerable<RoomLevel> RoomLevels { get; private set; }
        public string RoomLevelsAsString { get; private set; }
        public override string Key { get { return "room-level-id"; } }

        public override string Label
        {
            get
            {
                if (!RoomLevelsAsString.IsNullOrEmpty())
                {
                    // A string value is not parsed back into levels, so the label falls back to
                    // the localized LANG_SELECTED text instead of names.
                    return Language.GetLang("LANG_SELECTED");
                }

                if (!RoomLevels.IsNullOrEmpty())
                {
                    return string.Join(", ", RoomLevels.Select(rf => rf.NameAndNumber));
                }

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                if (!RoomLevelsAsString.IsNullOrEmpty())
                {
                    return RoomLevelsAsString;
                }

                if (!RoomLevels.IsNullOrEmpty())
                {
                    // The option value sends ids, not the displayed NameAndNumber, so levels with
                    // Id 3 and 7 give "3,7".
                    return string.Join(",", RoomLevels.Select(rf => rf.Id));
                }

                return string.Empty;
            }
        }

        public override bool IsEmpty
        {
            get { return RoomLevelsAsString.IsNullOrEmpty() && RoomLevels.IsNullOrEmpty(); }
        }

        public static RoomLevelButtonValue FromDialogSelection(IEnumerable<RoomLevel> roomLevels)
        {
            return new RoomLevelButtonValue(roomLevels, null);
        }

        public static RoomLevelButtonValue FromStringValue(string roomLevelsAsString)
        {
            return new RoomLevelButtonValue(null, roomLevelsAsString);
        }

        public override void SetTextValue(string textValue)
        {
            RoomLevels = null;
            RoomLevelsAsString = textValue;
        }
    }
}
