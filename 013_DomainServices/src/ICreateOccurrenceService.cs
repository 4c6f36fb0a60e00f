/*
 * Contract for creating occurrences. AddSaveOccurrence creates and saves one by article or by
 * article id. The AddUnsaved methods build occurrences for articles in rooms without saving them.
 */
using System.Collections.Generic;
using Domain.Validations;

namespace Domain.Services
{
    public interface ICreateOccurrenceService
    {
        Occurrence AddSaveOccurrence(Article article, int quantity);
        Occurrence AddSaveOccurrence(int articleId, int quantity);

        IEnumerable<Occurrence> AddUnsavedRoomOccurrences
        (
            IEnumerable<Article> articles,
            IEnumerable<Room> rooms,
            EquipmentListType equipmentListType,
            Quantity quantity
        );

        /// <summary>
        /// The finishes variant also takes an equipment list category.
        /// </summary>
        IEnumerable<Occurrence> AddUnsavedFinishesOccurrences
        (
            IEnumerable<Article> articles,
            IEnumerable<Room> rooms,
            EquipmentListType equipmentListType,
            Quantity quantity,
            EquipmentListCategory equipmentListCategory
        );
    }
}
