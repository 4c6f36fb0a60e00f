/*
 * Holds the room groups chosen for a report in one of two forms: RoomGroup objects from a dialog,
 * or group text plus group-type text. Groups and type are sent under two keys. Each factory and
 * SetTextValue fills one form and nulls the other, and every getter checks the text first.
 */
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Infrastructure.Extensions;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ButtonValues
{
    public class RoomGroupButtonValue : ButtonValue, IButtonMultiValue
    {
        public IEnumerable<RoomGroup> RoomGroups { get; private set; }

        public string RoomGroupsAsString { get; private set; }

        public string RoomGroupTypeAsString { get; private set; }

        public override string Key => "zone-selection";

        public string SecondKey => "zone-type-selection";

        /// <summary>
        /// Text shows the LANG_SELECTED string; objects show their Names joined by ", ".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!RoomGroupsAsString.IsNullOrEmpty()) return Language.GetLang("LANG_SELECTED");

                if (!RoomGroups.IsNullOrEmpty())
                    return string.Join(", ", RoomGroups.Select(rg => rg.Name));

                return string.Empty;
            }
        }

        /// <summary>
        /// Each name is wrapped in double quotes and joined with a comma and a space. For example,
        /// groups North and South give "North", "South" with the quotes included in the string.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!RoomGroupsAsString.IsNullOrEmpty())
                    return RoomGroupsAsString;

                if (!RoomGroups.IsNullOrEmpty())
                    return string.Join<string>(", ", RoomGroups.Select(rg => "\"" + rg.Name + "\""));

                return string.Empty;
            }
        }

        /// <summary>
        /// Type text wins; otherwise the GroupType Name of the first group is used, and the other
        /// groups are not read.
        /// </summary>
        public string SecondReportOptionValue
        {
            get
            {
                if (!RoomGroupTypeAsString.IsNullOrEmpty()) return RoomGroupTypeAsString;

                if (!RoomGroups.IsNullOrEmpty()) return RoomGroups.First().GroupType.Name;

                return string.Empty;
            }
            set => RoomGroupTypeAsString = value;
        }

        public override bool IsEmpty => RoomGroupsAsString.IsNullOrEmpty() && RoomGroups.IsNullOrEmpty();

        private RoomGroupButtonValue(
            IEnumerable<RoomGroup> roomGroups,
            string roomGroupsAsString,
            string roomGroupTypeAsString)
            : base("ChooseZones")
        {
            RoomGroups = roomGroups;
            RoomGroupsAsString = roomGroupsAsString;
            RoomGroupTypeAsString = roomGroupTypeAsString;
        }

        public static RoomGroupButtonValue FromDialogSelection(IEnumerable<RoomGroup> roomGroups)
        {
            return new RoomGroupButtonValue(roomGroups, null, null);
        }

        public static RoomGroupButtonValue FromStringValues(string roomGroupsAsString, string roomGroupTypeAsString)
        {
            return new RoomGroupButtonValue(null, roomGroupsAsString, roomGroupTypeAsString);
        }
        /// <summary>
        /// Keeps only the group text; clearing the type text leaves SecondReportOptionValue empty.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.RoomGroups = null;
            this.RoomGroupsAsString = textValue;
            this.RoomGroupTypeAsString = null;
        }
    }
}
