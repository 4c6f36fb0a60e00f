/*
 * Holds fixed display data for one room template relation row: a label, enabled state, and the
 * room counts. IsChecked is the only settable value. StatusVisibility derives from whether any
 * rooms still need the relation.
 */
namespace Torvoza.Galtenix.ViewModel {
	using System.Linq.Expressions;
	using Frontend.WPF.ViewModel;
	using Domain;
	using Torvoza.Galtenix.View;
	using Languages;
	using System.Windows;

	public class RoomTemplateRelationViewModel : ViewModelBase<RoomTemplateRelationControl> {

		public RoomTemplateRelationViewModel(RoomTemplateRelationControl view, string label, bool isChecked, bool isEnabled, int roomCountToCreateRelationFor, int roomCountTotal) : base(view) {
			Label = label;
			IsChecked = isChecked;
			IsEnabled = isEnabled;
			RoomCountToCreateRelationFor = roomCountToCreateRelationFor;
			RoomCountTotal = roomCountTotal;
		}

		public string Label { get; }
		public bool IsChecked { get; set; }
		public bool IsEnabled { get; }
		public int RoomCountToCreateRelationFor { get; }
		public int RoomCountTotal { get; }

		public Visibility StatusVisibility {
			get {
				// Hidden rather than Collapsed, so the status area keeps its layout space when no
				// rooms need a relation.
				if(RoomCountToCreateRelationFor == 0) {
					return Visibility.Hidden;
				}
				return Visibility.Visible;
			}
		}
	}
}
