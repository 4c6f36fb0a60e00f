using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// Kategorie innerhalb einer Ausstattungsliste
    /// </summary>
    public class EquipmentListCategory : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// This is a plain id and not a reference, so the owning type has to be loaded separately.
        /// </summary>
        public int EquipmentListTypeId { get; set; }

        /// <summary>
        /// The list type the category belongs to (062's finishes pick the items a category offers by its responsibilities).
        /// </summary>
        public EquipmentListType EquipmentListType { get; set; }

        /// <summary>
        /// Nullable, so a category does not need an article level.
        /// </summary>
        public int? ArticleLevelId { get; set; }
    }
}
