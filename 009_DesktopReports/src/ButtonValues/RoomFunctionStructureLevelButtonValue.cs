/*
 * Holds one room function structure level chosen for a report, either as a
 * RoomFunctionStructureName object or as stored text, under a fixed key and command id. The label
 * shows the level's name, while the report option carries its Position. Both getters check the
 * text first.
 */
using Domain;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Reports.ButtonValues
{
    public class RoomFunctionStructureLevelButtonValue : ButtonValue
    {
        public RoomFunctionStructureName RoomFunctionStructureName { get; private set; }

        public string RoomFunctionStructureNameAsString { get; private set; }

        public override string Key => "max-level-depth";

        /// <summary>
        /// Text shows the LANG_SELECTED string instead of its content; an object shows its Name.
        /// </summary>
        public override string Label
        {
            get
            {
                if (!RoomFunctionStructureNameAsString.IsNullOrEmpty()) return Language.GetLang("LANG_SELECTED");

                if (RoomFunctionStructureName != null) return RoomFunctionStructureName.Name;

                return string.Empty;
            }
        }

        /// <summary>
        /// An object yields its Position as text, so a level at position 3 gives "3". Stored text
        /// passes through unchanged.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!RoomFunctionStructureNameAsString.IsNullOrEmpty()) return RoomFunctionStructureNameAsString;

                if (RoomFunctionStructureName != null) return RoomFunctionStructureName.Position.ToString();

                return string.Empty;
            }
        }

        public override bool IsEmpty => RoomFunctionStructureNameAsString.IsNullOrEmpty() && RoomFunctionStructureName == null;

        private RoomFunctionStructureLevelButtonValue(
            RoomFunctionStructureName roomFunctionStructureName,
            string roomFunctionStructureNameAsString) : base("ChooseRoomFunctionStructureDepth")
        {
            RoomFunctionStructureName = roomFunctionStructureName;
            RoomFunctionStructureNameAsString = roomFunctionStructureNameAsString;
        }

        public static RoomFunctionStructureLevelButtonValue FromDialogSelection(
            RoomFunctionStructureName roomFunctionStructureName)
        {
            return new RoomFunctionStructureLevelButtonValue(roomFunctionStructureName, null);
        }

        public static RoomFunctionStructureLevelButtonValue FromStringValue(string roomFunctionStructureNameAsString)
        {
            return new RoomFunctionStructureLevelButtonValue(null, roomFunctionStructureNameAsString);
        }
        /// <summary>
        /// Replaces the level object with text that both getters then return.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.RoomFunctionStructureName = null;
            this.RoomFunctionStructureNameAsString = textValue;
        }
    }
}
