/*
 * Row view model for one template occurrence, exposed as both Item and TemplateOccurrence, which
 * picks its text colour from the row's state.
 */
using System.Windows.Media;
using Desktop.Rooms.EquipmentList;
using Desktop.Rooms.EquipmentList.Finishes;
using Domain;
using Frontend.Controls.WPF.GridListView;

namespace Desktop.Rooms.TemplateOccurrences
{
	public class TemplateOccurrenceViewModel : OccurrenceViewModel<TemplateOccurrence>
	{
		public TemplateOccurrenceViewModel(TemplateOccurrence occurrence, 
			EquipmentListCategoryGroup categoryGroup, IUserPermission user)
			: base(categoryGroup, user)
		{
			Item = TemplateOccurrence = occurrence;
		}

		public TemplateOccurrence TemplateOccurrence { get; }

		public override Brush TextColor
		{
			get
			{
				// Order matters: a read-only row without changes is grey even if new or deleted;
				// pending changes outrank read-only and give red; new or deleted rows are also
				// red; otherwise black.
				if (Item.IsReadOnly(UserPermission) && !HasChanges)
				{
					return Grey;
				}

				if (IsNew || IsDeleted || HasChanges)
				{
					return Red;
				}

				return Brushes.Black;
			}
		}

		public override string UniqueRowId => Item.OrderId;
	}
}
