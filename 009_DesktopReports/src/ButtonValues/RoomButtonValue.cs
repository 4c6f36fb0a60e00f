/*
 * Holds the rooms chosen for a report, either as Room objects or as stored text, under a fixed
 * key; the command id comes from the caller. The report option equals the label, which lists room
 * function numbers.
 */
using Domain;
using Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ButtonValues
{
    public class RoomButtonValue : ButtonValue
    {
        public IEnumerable<Room> Rooms { get; private set; }

        public string RoomsAsString { get; private set; }

        public override string Key => "room-number";

        /// <summary>
        /// Text wins; otherwise RoomFunctionNumber values are joined by a bare comma, so numbers
        /// 101 and 102 give "101,102".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!RoomsAsString.IsNullOrEmpty()) return RoomsAsString;

                if (!Rooms.IsNullOrEmpty())
                    return string.Join(",", Rooms.Select(r => r.RoomFunctionNumber));

                return string.Empty;
            }
        }

        public override string ReportOptionValue => Label;

        public override bool IsEmpty => RoomsAsString.IsNullOrEmpty() && Rooms.IsNullOrEmpty();

        private RoomButtonValue(
            string commandId,
            IEnumerable<Room> rooms,
            string roomsAsString)
            : base(commandId)
        {
            Rooms = rooms;
            RoomsAsString = roomsAsString;
        }

        public static RoomButtonValue FromDialogSelection(string commandId, IEnumerable<Room> selection)
        {
            return new RoomButtonValue(commandId, selection, null);
        }

        public static RoomButtonValue FromStringValue(string commandId, string roomsAsString)
        {
            return new RoomButtonValue(commandId, null, roomsAsString);
        }

        /// <summary>
        /// Replaces the rooms with text that is used for both the label and the option.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.Rooms = null;
            this.RoomsAsString = textValue;
        }
    }
}
