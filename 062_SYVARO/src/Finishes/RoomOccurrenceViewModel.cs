/*
 * Wraps a domain Occurrence for a room's equipment list, exposing it as both the base Item and
 * RoomOccurrence, and chooses its text brush from its state.
 */
using System.Windows.Media;
using Domain;
using Torvoza.Galtenix.Classes;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Finishes
{
    public class RoomOccurrenceViewModel : OccurrenceViewModel
    {
        public RoomOccurrenceViewModel(Occurrence occurrence, EquipmentListCategoryGroup categoryGroup)
            : base(categoryGroup)
        {
            Item = RoomOccurrence = occurrence;
        }

        public Occurrence RoomOccurrence { get; private set; }

        public override System.Windows.Media.Brush TextColor
        {
            get
            {
                var occurrence = (Occurrence) Item;
                // First match wins: grey needs read-only data and no changes, so changed items
                // fall through to red, which outranks orange for derived occurrences.
                if (occurrence.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser) && !HasChanges && occurrence.IsRelatedDataReadOnly)
                    return Grey;
                if (IsNew || IsDeleted || HasChanges)
                    return Red;
                if (occurrence.IsDerivedOccurrence)
                    return Orange;
                return Brushes.Black;
            }
        }
    }
}
