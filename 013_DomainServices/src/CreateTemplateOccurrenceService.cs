/*
 * Builds unsaved TemplateOccurrence records for articles placed on room templates, following the
 * same layering as the room-based creator. The base step sets article, quantity, priority and
 * owner from the settings provider but sets no project id. The template step stores the
 * RoomTemplate and EquipmentListType directly on the occurrence, and the finishes step adds a
 * category id. No method here saves anything; persisting the returned occurrences is left to the
 * caller.
 */
using Domain.Services.EquipmentLists;
using Domain.Validations;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using System.Collections.Generic;

namespace Domain.Services
{
    public class CreateTemplateOccurrenceService : ICreateTemplateOccurrenceService
    {
        private readonly IOccurrenceSettingsProvider settings;

        public CreateTemplateOccurrenceService(IOccurrenceSettingsProvider settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Gives one unsaved template occurrence for every article and room template pair. For
        /// example, 3 articles and 2 templates yield 6 occurrences, with articles in the outer
        /// loop.
        /// </summary>
        public IEnumerable<TemplateOccurrence> AddUnsavedTemplateOccurrences(IEnumerable<Article> articles, IEnumerable<RoomTemplate> roomTemplates, EquipmentListType equipmentListType, Quantity quantity)
        {
            articles.ThrowIfNullOrEmpty("articles");
            roomTemplates.ThrowIfNullOrEmpty("roomTemplates");
            equipmentListType.ThrowIfNull("equipmentListType");
            quantity.ThrowIfNull("quantity");

            List<TemplateOccurrence> occurrences = new List<TemplateOccurrence>();

            foreach (var article in articles)
                foreach (var roomTemplate in roomTemplates)
                    occurrences.Add(CreateUnsavedTemplateOccurrence(article, quantity, roomTemplate, equipmentListType));
            return occurrences;
        }

        /// <summary>
        /// Same article-by-template product as AddUnsavedTemplateOccurrences, with every result
        /// also given the category's id.
        /// </summary>
        public IEnumerable<TemplateOccurrence> AddUnsavedFinishesOccurrences(IEnumerable<Article> articles, IEnumerable<RoomTemplate> roomTemplates, EquipmentListType equipmentListType, Quantity quantity, EquipmentListCategory equipmentListCategory)
        {
            articles.ThrowIfNullOrEmpty("articles");
            roomTemplates.ThrowIfNullOrEmpty("roomTemplates");
            equipmentListType.ThrowIfNull("equipmentListType");
            quantity.ThrowIfNull("quantity");
            equipmentListCategory.ThrowIfNull("equipmentListCategory");

            var occurrences = new List<TemplateOccurrence>();

            foreach (var article in articles)
                foreach (var roomTemplate in roomTemplates)
                    occurrences.Add(CreateUnsavedFinishesOccurrence(article, quantity, roomTemplate, equipmentListType, equipmentListCategory));
            return occurrences;
        }

        /// <summary>
        /// Public so a caller can build a single occurrence. Template and list type are checked
        /// here; article and quantity are checked inside CreateUnsavedOccurrence.
        /// </summary>
        public TemplateOccurrence CreateUnsavedTemplateOccurrence(Article article, Quantity quantity, RoomTemplate roomTemplate, EquipmentListType equipmentListType)
        {
            roomTemplate.ThrowIfNull("roomTemplate");
            equipmentListType.ThrowIfNull("equipmentListType");

            var occurrence = CreateUnsavedOccurrence(article, quantity);
            // The list type and template are kept as references on the occurrence, unlike room
            // occurrences, which hold a room equipment type.
            occurrence.EquipmentListType = equipmentListType;
            occurrence.RoomTemplate = roomTemplate;
            return occurrence;
        }


        private TemplateOccurrence CreateUnsavedFinishesOccurrence(Article article, Quantity quantity, RoomTemplate room, EquipmentListType equipmentListType, EquipmentListCategory equipmentListCategory)
        {
            var occurrence = CreateUnsavedTemplateOccurrence(article, quantity, room, equipmentListType);
            // The category is applied after the template fields, so a finishes occurrence carries
            // all of them.
            occurrence.CategoryId = equipmentListCategory.Id;
            return occurrence;
        }

        private TemplateOccurrence CreateUnsavedOccurrence(Article article, Quantity quantity)
        {
            article.ThrowIfNull("article");
            quantity.ThrowIfNull("quantity");

            var occurrence = new TemplateOccurrence();
            occurrence.Article = article;
            occurrence.Quantity = (int)quantity;
            // Priority and owner are requested from settings for each occurrence built, not cached
            // by the service.
            occurrence.Priority = settings.GetPriority();
            occurrence.Owner = settings.GetOwner();
            return occurrence;
        }
    }
}
