using System;
using System.Linq;
using Domain;
using Domain.Services.EquipmentLists;
using Infrastructure.Syntax;
using Languages;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Services.Domain
{
    using Language = Languages.Language;
    using Occurrence = global::Domain.Occurrence;
    using Room = global::Domain.Room;
    /// <summary>
    ///     Contains logic on handling occurrence and rooms
    /// </summary>
    public class OccurrenceRoomService : IOccurrenceRoomService
    {
        private readonly EquipmentListService commonLogic;
        private readonly DbItemPersister<Occurrence> persister;

        public OccurrenceRoomService(EquipmentListService commonLogic, DbItemPersister<Occurrence> persister)
        {
            this.commonLogic = commonLogic;
            this.persister = persister;
        }

        /// <summary>
        ///     Sets the room for an occurrence
        /// </summary>
        /// <param name="occurrence">The occurrence which the room will be connected to</param>
        /// <param name="room">
        ///     The room the occurrence will be connected to
        ///     <c>NOTE:</c> Assumed to be connected to the supplied occurrence
        /// </param>
        /// <param name="equipmentListTypeId">Id of the equipment list type</param>
        public Result<Occurrence> SetRoomRelationForOccurrence(Occurrence occurrence, Room room, int equipmentListTypeId)
        {
            // Single throws if no equipment list type, or more than one, has this id in the
            // project cache.
            var equipmentListType = ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>().Single(t => t.Id == equipmentListTypeId);
            // An equipment list is created only when the room has none for this type; a failed
            // creation stops before the occurrence is changed or saved.
            if (room.GetRoomEquipmentStatus(equipmentListType) == EquipmentStatus.None && !commonLogic.CreateUnique(new[] { room }, equipmentListType))
            {
                return Result<Occurrence>.Error(string.Format(Language.GetLang("LANG_CREATE_EQUIPMENT_LIST_FAILED_FORMAT"), equipmentListType.Name, room.FunctionNumberAndName));
            }

            // The relation is set in memory before saving, so on a failed save the occurrence
            // keeps the new room relation unsaved.
            occurrence.RoomEquipmentType = new RoomEquipmentType(room, equipmentListType);

            if (!persister.Save(occurrence))
            {
                return Result<Occurrence>.Error(Language.GetLang("LANG_CREATE_OCCURRENCE_FAILED"));
            }

            return Result<Occurrence>.OK(occurrence);
        }
    }
}
