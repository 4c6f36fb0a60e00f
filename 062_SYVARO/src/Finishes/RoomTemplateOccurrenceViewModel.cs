/*
 * Wraps a room template occurrence for display and picks its text brush from the current user's
 * edit rights and the row's state. Greyed read-only rows, red pending edits and black for
 * everything else.
 */
using System.Windows.Media;
using Domain;
using Torvoza.Galtenix.Classes;

namespace SYVARO.Finishes
{
   public  class RoomTemplateOccurrenceViewModel :OccurrenceViewModel
    {
        public RoomTemplateOccurrenceViewModel(TemplateOccurrence occurrence, EquipmentListCategoryGroup categoryGroup): base(categoryGroup)
        {
            Item = occurrence;
        }

        public override Brush TextColor
        {
            get
            {
                // The read-only test comes first but only wins while the row is unchanged, so an
                // edited read-only row still shows red.
                if (((TemplateOccurrence)Item).IsReadOnly(ProjectBase.CurrentInstance.CurrentUser) && !HasChanges)
                {
                    return OccurrenceViewModel.Grey;
                }

                if (IsNew || IsDeleted || HasChanges)
                {
                    return OccurrenceViewModel.Red;
                }

                return Brushes.Black;
            }
        }
    }
}
