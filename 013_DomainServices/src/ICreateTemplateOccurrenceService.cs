/*
 * Template-side counterpart of the occurrence creator. It builds unsaved template occurrences for
 * articles in room templates and has a finishes variant that takes an equipment list category.
 */
using System.Collections.Generic;
using Domain.Validations;

namespace Domain.Services
{
    public interface ICreateTemplateOccurrenceService
    {
        IEnumerable<TemplateOccurrence> AddUnsavedTemplateOccurrences
        (
            IEnumerable<Article> articles,
            IEnumerable<RoomTemplate> roomTemplates,
            EquipmentListType equipmentListType,
            Quantity quantity
        );

        IEnumerable<TemplateOccurrence> AddUnsavedFinishesOccurrences
        (
            IEnumerable<Article> articles,
            IEnumerable<RoomTemplate> roomTemplates,
            EquipmentListType equipmentListType,
            Quantity quantity,
            EquipmentListCategory equipmentListCategory
        );

        /// <summary>
        /// Creates a single unsaved template occurrence. Its parameter order puts the quantity
        /// before the room template, unlike the bulk methods.
        /// </summary>
        TemplateOccurrence CreateUnsavedTemplateOccurrence
        (
            Article article,
            Quantity quantity,
            RoomTemplate roomTemplate,
            EquipmentListType equipmentListType
        );
    }
}
