/*
 * Declares the contracts for copying equipment items between rooms and room templates, always for
 * one equipment list type given by its id. ICopyItemsFrom copies from one room into one room, and
 * ICopyItemsTo copies from one room into many. Each pairs CanCopyItems, which gives its reason
 * through an out string, with CopyItems, which returns a bool. The dialog services let the user
 * pick one or more rooms or room templates and pass the choice to a callback instead of returning
 * it.
 */
using Domain;
using Infrastructure;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using SYVARO.ViewModels;
using Desktop.Common.Search;

namespace SYVARO.Finishes.Copy
{
    public enum CopyTypes
    {
        CopyItemsFromRoom,
        CopyItemsFromRoomTemplate,
        CopyItemsFromRoomToRoomTemplate,
        CopyItemsToRooms,
        CopyItemsToRoomTemplates,
    }

    public interface ICopyItemsFrom
    {
        /// <summary>
        /// Because reason is an out parameter, every implementation must assign it on each return
        /// path, including when copying is allowed.
        /// </summary>
        bool CanCopyItems(
            AbstractRoom fromRoom,
            AbstractRoom toRoom,
            int equipmentListTypeId,
            out string reason);
        bool CopyItems(
            AbstractRoom fromRoom,
            AbstractRoom toRoom,
            int equipmentListTypeId);
        /// <summary>
        /// Takes a room template id rather than an AbstractRoom, unlike the two copy methods above.
        /// </summary>
        bool ContainsOccurrences(int roomTemplateId, int equipmentListTypeId);
    }

    public interface ICopyItemsTo
    {
        bool CanCopyItems(
            AbstractRoom fromRoom,
            IEnumerable<AbstractRoom> toRooms,
            int equipmentListTypeId,
            out string reason);
        bool CopyItems(
            AbstractRoom fromRoom,
            IEnumerable<AbstractRoom> toRooms,
            int equipmentListTypeId);
        bool ContainsOccurrences(IEnumerable<RoomTemplate> roomTemplates, int equipmentListTypeId);
    }

    public interface ISelectSingleRoomDialogService
    {
        void ShowDialog(int equipmentListTypeId, Action<Room> onOkAction);
    }

    public interface ISelectMultipleRoomsDialogService 
    {
        void ShowDialog(int equipmentListTypeId, Action<IEnumerable<Room>> onOkAction);
    }

    public interface ISelectSingleRoomTemplateDialogService
    {
        void ShowDialog(int equipmentListTypeId, Action<RoomTemplate> onOkAction);
    }

    public interface ISelectMultipleRoomTemplatesDialogService
    {
        void ShowDialog(int equipmentListTypeId, Action<IEnumerable<RoomTemplate>> onOkAction);
    }

    public interface ISelectRoomDialogParameterFactory
    {
        /// <summary>
        /// Builds the tree and search settings for the room picker, with rooms grouped under room
        /// levels, for the given equipment list type.
        /// </summary>
        TreeListSelectionDialogParameters<RoomLevel, Room> BuildSearchAndTreeViewParameters(int equipmentListTypeId);
    }
}
