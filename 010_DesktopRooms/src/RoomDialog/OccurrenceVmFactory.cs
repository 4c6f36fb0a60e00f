/*
 * Creates view models for new, unsaved room occurrences. Each method checks its arguments, asks
 * the occurrence service to add one unsaved occurrence of the article in the room with an ordered
 * quantity of 1, and wraps it in a RoomOccurrenceViewModel marked IsNew. The finishes variant also
 * passes the category to the service and groups the view model under that category. The
 * equipment-list variant uses the group the provider returns for a null category.
 */
using System.Linq;
using Desktop.Rooms.EquipmentList;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Rooms;
using Domain;
using Domain.Services;
using Domain.Validations;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomDialog
{
    public class OccurrenceVmFactory : IOccurrenceVmFactory<Occurrence, Room>
    {
        private readonly IEquipmentListCategoryGroupProvider groupProvider;
        private readonly IUserPermission user;
        private readonly ICreateOccurrenceService createOccurrenceService;

        public OccurrenceVmFactory(
            IEquipmentListCategoryGroupProvider groupProvider, 
            IUserPermission user,
            ICreateOccurrenceService createOccurrenceService)
        {
            this.groupProvider = groupProvider;
            this.user = user;
            this.createOccurrenceService = createOccurrenceService;
        }

        public IOccurrenceViewModel<Occurrence> NewFinishesOccurrence(Room room, EquipmentListCategory category, RoomEquipmentType roomEquipmentType, Article article)
        {
            // All arguments are checked before the service is called, so invalid input adds no
            // occurrence.
            room.ThrowIfNull("room");
            category.ThrowIfNull("category");
            roomEquipmentType.ThrowIfNull("roomEquipmentType");
            article.ThrowIfNull("article");

            var orderedQty = new Quantity(1);
            // One article and one room are passed, so exactly one occurrence is expected.
            var occurrences = this.createOccurrenceService.AddUnsavedFinishesOccurrences(
                new[] { article }, 
                new[] { room }, 
                roomEquipmentType.EquipmentListType,
                orderedQty, 
                category);

            // Single throws if the service returned no occurrence or more than one.
            var occurrenceVm =  new RoomOccurrenceViewModel(occurrences.Single(), this.groupProvider.CreateOrGetCategoryGroup(category), this.user)
            {
                IsNew = true
            };

            return occurrenceVm;
        }

        public IOccurrenceViewModel<Occurrence> NewEquipmentListOccurrence(Room room, RoomEquipmentType roomEquipmentType, Article article)
        {
            room.ThrowIfNull("room");
            roomEquipmentType.ThrowIfNull("roomEquipmentType");
            article.ThrowIfNull("article");

            var orderedQty = new Quantity(1);

            var equipentOccurrences = this.createOccurrenceService.AddUnsavedRoomOccurrences(
                new[] { article }, 
                new[] { room }, 
                roomEquipmentType.EquipmentListType,
                orderedQty);
            
            // Passing null asks the group provider for the group used by entries that have no
            // category.
            var occurrenceVm = new RoomOccurrenceViewModel(equipentOccurrences.Single(), this.groupProvider.CreateOrGetCategoryGroup(null), this.user)
            {
                IsNew = true
            };

            return occurrenceVm;
        }
    }
}
