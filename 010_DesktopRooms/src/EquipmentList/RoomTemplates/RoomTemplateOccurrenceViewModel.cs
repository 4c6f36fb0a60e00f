/*
 * Row view model for one template occurrence. It holds the occurrence both as the base Item and as
 * a typed property, and picks the row's text colour from its read-only, new, deleted and changed
 * states.
 */
using System.Diagnostics;
using Desktop.Rooms.EquipmentList.Finishes;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Rooms.EquipmentList.RoomTemplates {
    [DebuggerDisplay("Article Number: {TemplateOccurrence.Article.Number}, Id={TemplateOccurrence.ObjectId}, Quantity id: {TemplateOccurrence.QuantityId}, ArticleId: {TemplateOccurrence.ArticleId}, Room id: {TemplateOccurrence.RoomTemplateId}, UniqueId: {TemplateOccurrence.ObjectId}, SubOrderId: {TemplateOccurrence.SubOrderId}")]
    public class RoomTemplateOccurrenceViewModel : OccurrenceViewModel<TemplateOccurrence> {
        public RoomTemplateOccurrenceViewModel(TemplateOccurrence occurrence, EquipmentListCategoryGroup categoryGroup, IUserPermission userPermission) : base(categoryGroup, userPermission) {
            // Both properties receive the same occurrence instance.
            Item = TemplateOccurrence = occurrence;
        }

        public TemplateOccurrence TemplateOccurrence { get; }
        public override System.Windows.Media.Brush TextColor {
            get {
                // Checked first: a read-only row without changes is grey even when it is new or
                // deleted, while a read-only row with changes falls through and turns red.
                if (Item.IsReadOnly(UserPermission) && !HasChanges)
                    return Grey;

                // Any row that is new, deleted or changed shows red; every other row shows black.
                if (IsNew || IsDeleted || HasChanges)
                    return Red;

                return System.Windows.Media.Brushes.Black;
            }
        }
        /// <summary>
        /// Rows are keyed by the occurrence's OrderId, not by its ObjectId.
        /// </summary>
        public override string UniqueRowId { get { return Item.OrderId; } }
    }
}
