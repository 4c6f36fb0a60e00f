/*
 * Builds Occurrence records from an article and a quantity, then optionally ties each one to a
 * room's equipment type and a category. Every occurrence gets its priority and owner from the
 * settings provider and its project id from the injected project. The single-article path resolves
 * an id to an Article and saves the result through the persister. The batch paths return unsaved
 * occurrences for the caller to persist. CreateUnsavedOccurrence sets the base fields,
 * CreateUnsavedRoomOccurrence adds the room equipment type, and CreateUnsavedFinishesOccurrence
 * adds the category on top of that.
 */
using Domain.Services.EquipmentLists;
using Domain.Validations;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;

namespace Domain.Services
{
    public class CreateOccurrenceService : ICreateOccurrenceService
    {
        private readonly IProject project;
        private readonly IOccurrenceSettingsProvider settings;
        private readonly IDbItemPersister<Occurrence> occurrencePersister;
        /// <summary>
        /// Delegate that turns an article id into an Article for the int overload of
        /// AddSaveOccurrence.
        /// </summary>
        private readonly ResolveItemIdToObject resolveItemId;

        public CreateOccurrenceService(IProject project, IOccurrenceSettingsProvider settings, IDbItemPersister<Occurrence> occurrencePersister, ResolveItemIdToObject resolveItemId)
        {
            this.project = project;
            this.settings = settings;
            this.occurrencePersister = occurrencePersister;
            this.resolveItemId = resolveItemId;
        }
        public Occurrence AddSaveOccurrence(int articleId, int quantity)
        {
            // The resolved article is not checked here, so a null result is caught by the article
            // guard in CreateUnsavedOccurrence.
            Article article = resolveItemId(articleId);
            return AddSaveOccurrence(article, quantity);
        }

        public Occurrence AddSaveOccurrence(Article article, int quantity)
        {
            Occurrence occurrence = CreateUnsavedOccurrence(article, new Quantity(quantity));
            // When Save reports false the occurrence is dropped and null is returned, so callers
            // must check for null instead of expecting an exception.
            return occurrencePersister.Save(occurrence) ? occurrence : null;
        }

        /// <summary>
        /// Returns one unsaved occurrence for every article and room pair. For example, 2 articles
        /// and 3 rooms give 6 occurrences, all sharing the same quantity and list type.
        /// </summary>
        public IEnumerable<Occurrence> AddUnsavedRoomOccurrences(IEnumerable<Article> articles, IEnumerable<Room> rooms, EquipmentListType equipmentListType, Quantity quantity)
        {
            articles.ThrowIfNullOrEmpty("articles");
            rooms.ThrowIfNullOrEmpty("rooms");
            equipmentListType.ThrowIfNull("equipmentListType");
            quantity.ThrowIfNull("quantity");

            List<Occurrence> occurrences = new List<Occurrence>();

            // Articles form the outer loop, so the result holds every room for the first article
            // before any room for the second.
            foreach (var article in articles)
                foreach (var room in rooms)
                    occurrences.Add(CreateUnsavedRoomOccurrence(article, quantity, room, equipmentListType));
            return occurrences;
        }

        /// <summary>
        /// Uses the same article-by-room product as AddUnsavedRoomOccurrences, and additionally
        /// stamps every result with the category's id.
        /// </summary>
        public IEnumerable<Occurrence> AddUnsavedFinishesOccurrences(IEnumerable<Article> articles, IEnumerable<Room> rooms, EquipmentListType equipmentListType, Quantity quantity, EquipmentListCategory equipmentListCategory)
        {
            articles.ThrowIfNullOrEmpty("articles");
            rooms.ThrowIfNullOrEmpty("rooms");
            equipmentListType.ThrowIfNull("equipmentListType");
            quantity.ThrowIfNull("quantity");
            equipmentListCategory.ThrowIfNull("equipmentListCategory");

            var occurrences = new List<Occurrence>();

            foreach (var article in articles)
                foreach (var room in rooms)
                    occurrences.Add(CreateUnsavedFinishesOccurrence(article, quantity, room, equipmentListType, equipmentListCategory));
            return occurrences;
        }

        private Occurrence CreateUnsavedFinishesOccurrence(Article article, Quantity quantity, Room room, EquipmentListType equipmentListType, EquipmentListCategory equipmentListCategory)
        {
            var occurrence = CreateUnsavedRoomOccurrence(article, quantity, room, equipmentListType);
            // The category is set after the room equipment type is in place, so a finishes
            // occurrence carries both.
            occurrence.CategoryId = equipmentListCategory.Id;
            return occurrence;
        }

        private Occurrence CreateUnsavedRoomOccurrence(Article article, Quantity quantity, Room room, EquipmentListType equipmentListType)
        {
            room.ThrowIfNull("room");
            equipmentListType.ThrowIfNull("equipmentListType");

            var occurrence = CreateUnsavedOccurrence(article, quantity);
            // The room chooses which of its equipment types matches the list type; this service
            // does not build one itself.
            occurrence.RoomEquipmentType = room.GetRoomEquipmentType(equipmentListType);
            return occurrence;
        }

        private Occurrence CreateUnsavedOccurrence(Article article, Quantity quantity)
        {
            article.ThrowIfNull("article");
            quantity.ThrowIfNull("quantity");

            var occurrence = new Occurrence();
            occurrence.Article = article;
            // Quantity is stored on the occurrence as a plain int through the explicit conversion.
            occurrence.Quantity = (int)quantity;
            occurrence.Priority = settings.GetPriority();
            occurrence.Owner = settings.GetOwner();
            // Every occurrence is bound to the project the service was constructed with, whatever
            // room it ends up in.
            occurrence.ProjectId = project.Id;
            return occurrence;
        }
    }
}
