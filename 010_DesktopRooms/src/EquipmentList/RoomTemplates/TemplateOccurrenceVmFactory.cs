/*
 * Creates view models for new, unsaved template occurrences. Each method first checks its
 * arguments. It then asks the create service to add one unsaved occurrence for the single article
 * and room template, with quantity 1, and wraps that result in a view model marked as new.
 * Finishes occurrences carry a category and get the provider's shared group for it. Equipment list
 * occurrences get no group.
 */
using System;
using System.Linq;
using Desktop.Rooms.EquipmentList.Finishes;
using Domain;
using Domain.Services;
using Domain.Validations;
using Infrastructure.Extensions;
using Ninject;

namespace Desktop.Rooms.EquipmentList.RoomTemplates
{
    public class TemplateOccurrenceVmFactory : IOccurrenceVmFactory<TemplateOccurrence, RoomTemplate>
    {
        private readonly IEquipmentListCategoryGroupProvider groupProvider;
        private readonly IUserPermission user;
        private readonly ICreateTemplateOccurrenceService createOccurrenceService;

        public TemplateOccurrenceVmFactory(
            IEquipmentListCategoryGroupProvider groupProvider,
            IUserPermission user,
            ICreateTemplateOccurrenceService createOccurrenceService)
        {
            this.groupProvider = groupProvider;
            this.user = user;
            this.createOccurrenceService = createOccurrenceService;
        }

        public IOccurrenceViewModel<TemplateOccurrence> NewFinishesOccurrence(
            RoomTemplate room,
            EquipmentListCategory category,
            RoomEquipmentType roomEquipmentType,
            Article article)
        {
            // All four arguments are checked before the service is called, so a missing one stops
            // the call before anything is added.
            room.ThrowIfNull("room");
            category.ThrowIfNull("category");
            roomEquipmentType.ThrowIfNull("roomEquipmentType");
            article.ThrowIfNull("article");

            // Single throws unless the service returns exactly one occurrence for the one article
            // and one room it was given.
            return new RoomTemplateOccurrenceViewModel(
                createOccurrenceService.AddUnsavedFinishesOccurrences(
                    new[] { article },
                    new[] { room },
                    roomEquipmentType.EquipmentListType,
                    new Quantity(1),
                    category).Single(),
                groupProvider.CreateOrGetCategoryGroup(category),
                user)
            {
                // IsNew is set in the object initializer, after the constructor has run.
                IsNew = true
            };
        }

        public IOccurrenceViewModel<TemplateOccurrence> NewEquipmentListOccurrence(RoomTemplate room, RoomEquipmentType roomEquipmentType, Article article)
        {
            room.ThrowIfNull("room");
            roomEquipmentType.ThrowIfNull("roomEquipmentType");
            article.ThrowIfNull("article");

            // The list type comes from the room equipment type. No category is passed to the
            // service, unlike in the finishes path.
            return new RoomTemplateOccurrenceViewModel(
                createOccurrenceService.AddUnsavedTemplateOccurrences(
                    new[] { article },
                    new[] { room },
                    roomEquipmentType.EquipmentListType,
                    new Quantity(1)).Single(),
                null,
                user)
            {
                IsNew = true
            };
        }
    }
}
