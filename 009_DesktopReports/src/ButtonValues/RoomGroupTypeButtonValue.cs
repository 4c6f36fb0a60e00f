/*
 * Holds the zone-type choice for a report option in one of two forms: the RoomGroupType objects
 * picked in a dialog, or a raw string from FromStringValue or SetTextValue. Label and
 * ReportOptionValue both prefer the string when it is non-empty and otherwise join the objects'
 * names, so a value built from a stored string comes back unchanged. IsEmpty is true only when
 * neither form holds anything.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Reports.Commands;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
    public class RoomGroupTypeButtonValue : ButtonValue
    {
        private RoomGroupTypeButtonValue(IEnumerable<RoomGroupType> roomGroupTypes, string roomGroupTypesAsString)
            : base(ReportCommands.ChooseRoomGroupType)
        {
            RoomGroupTypes = roomGroupTypes;
            RoomGroupTypesAsString = roomGroupTypesAsString;
        }

        public IEnumerable<RoomGroupType> RoomGroupTypes { get; private set; }
        public string RoomGroupTypesAsString { get; private set; }
        public override string Key { get { return "zone-type-selection"; } }

        public override string Label
        {
            get
            {
                if (!RoomGroupTypesAsString.IsNullOrEmpty())
                {
                    return RoomGroupTypesAsString;
                }

                if (!RoomGroupTypes.IsNullOrEmpty())
                {
                    // Label joins names with ", " while ReportOptionValue uses "," alone, so types
                    // named A and B display as "A, B" but are sent as "A,B".
                    return string.Join(", ", RoomGroupTypes.Select(rgt => rgt.Name));
                }

                return string.Empty;
            }
        }

        public override string ReportOptionValue
        {
            get
            {
                if (!RoomGroupTypesAsString.IsNullOrEmpty())
                {
                    return RoomGroupTypesAsString;
                }

                if (!RoomGroupTypes.IsNullOrEmpty())
                {
                    return string.Join(",", RoomGroupTypes.Select(rgt => rgt.Name));
                }

                return string.Empty;
            }
        }

        public override bool IsEmpty
        {
            get { return RoomGroupTypesAsString.IsNullOrEmpty() && RoomGroupTypes.IsNullOrEmpty(); }
        }

        public static RoomGroupTypeButtonValue FromDialogSelection(IEnumerable<RoomGroupType> roomGroupTypes)
        {
            return new RoomGroupTypeButtonValue(roomGroupTypes, null);
        }

        public static RoomGroupTypeButtonValue FromStringValue(string roomGroupTypesAsString)
        {
            return new RoomGroupTypeButtonValue(null, roomGroupTypesAsString);
        }

        public override void SetTextValue(string textValue)
        {
            // Clearing the list means typed text fully replaces an earlier dialog selection
            // instead of competing with it.
            RoomGroupTypes = null;
            RoomGroupTypesAsString = textValue;
        }
    }
}
