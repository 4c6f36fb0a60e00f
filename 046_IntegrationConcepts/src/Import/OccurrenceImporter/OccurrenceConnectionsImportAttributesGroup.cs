/*
 * An attribute group for occurrence connections that, besides its ordinary rows, holds separate
 * references to the article, room, equipment list type and equipment list category rows. These are
 * exposed as read-only properties that are set once in the constructor.
 */
using System.Collections.Generic;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    public class OccurrenceConnectionsImportAttributesGroup : ImportAttributesGroup
    {
        public OccurrenceConnectionsImportAttributesGroup(string name, IEnumerable<ImportAttributesRow> rows, ImportAttributesRow articleRow,
            ImportAttributesRow roomRow, ImportAttributesRow equipmentListTypeRow,
            ImportAttributesRow equipmentListCategoryRow) : base(name, rows)
        {
            ArticleRow = articleRow;
            RoomRow = roomRow;
            EquipmentListTypeRow = equipmentListTypeRow;
            EquipmentListCategoryRow = equipmentListCategoryRow;
        }

        public ImportAttributesRow ArticleRow { get; }

        public ImportAttributesRow RoomRow { get; }

        public ImportAttributesRow EquipmentListTypeRow { get; }

        public ImportAttributesRow EquipmentListCategoryRow { get; }
    }
}
