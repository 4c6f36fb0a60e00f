/*
 * Declares request messages for the room pickers. Unlike the attribute requests they carry no
 * result properties: the chosen room or rooms come back only through Callback.
 */
using System;
using System.Collections.Generic;
using Domain;
using Infrastructure.Syntax;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the dialog that picks one room (and an equipment list type, unless one is given).
    /// The callback gets the choice when the user confirms.
    /// </summary>
    public sealed class RequestSelectSingleRoomDialog
    {
        /// <summary>
        /// All arguments are stored as given. ForResponsibilities keeps the caller's sequence
        /// itself, so a deferred query runs only when the listener enumerates it.
        /// </summary>
        public RequestSelectSingleRoomDialog(Action<Room, EquipmentListType> callback, IEnumerable<Responsibility> forResponsibilities,
            Maybe<EquipmentListType> equipmentListType, Maybe<Room> roomToIgnore, string title)
        {
            Callback = callback;
            ForResponsibilities = forResponsibilities;
            EquipmentListType = equipmentListType;
            RoomToIgnore = roomToIgnore;
            Title = title;
        }

        public Action<Room, EquipmentListType> Callback { get; }
        public IEnumerable<Responsibility> ForResponsibilities { get; }
        public Maybe<EquipmentListType> EquipmentListType { get; }
        /// <summary>
        /// Maybe&lt;Room&gt; lets callers that have no room to leave out pass none instead of null.
        /// </summary>
        public Maybe<Room> RoomToIgnore { get; }
        public string Title { get; }
    }

    /// <summary>
    /// As RequestSelectSingleRoomDialog, for several rooms.
    /// </summary>
    public sealed class RequestSelectMultipleRoomsDialog
    {
        /// <summary>
        /// Same inputs as the single-room request; only the callback's first argument differs, an
        /// IList&lt;Room&gt; holding the rooms chosen.
        /// </summary>
        public RequestSelectMultipleRoomsDialog(Action<IList<Room>, EquipmentListType> callback, IEnumerable<Responsibility> forResponsibilities,
            Maybe<EquipmentListType> equipmentListType, Maybe<Room> roomToIgnore, string title)
        {
            Callback = callback;
            ForResponsibilities = forResponsibilities;
            EquipmentListType = equipmentListType;
            RoomToIgnore = roomToIgnore;
            Title = title;
        }

        public Action<IList<Room>, EquipmentListType> Callback { get; }
        public IEnumerable<Responsibility> ForResponsibilities { get; }
        public Maybe<EquipmentListType> EquipmentListType { get; }
        public Maybe<Room> RoomToIgnore { get; }
        public string Title { get; }
    }
}
