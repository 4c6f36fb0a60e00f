/*
 * Backs the merge preview. It holds the bound list of comparison items and raises a change
 * notification when the whole list is replaced. Its Ok and Cancel commands set DialogResult and
 * close the view. MergeRoomsDialog fills the list before showing the view and reads each item's
 * IsIncluded flag afterwards.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.Dialogs.MergeRooms
{
	public class MergeRoomsViewModel : ViewModelBase
	{
		public MergeRoomsViewModel()
		{
			OkCommand = new DelegateCommand(Ok);
			CancelCommand = new DelegateCommand(Cancel);
		}

		public ICommand OkCommand { get; }

		public ICommand CancelCommand { get; }

		private ObservableCollection<OccurrenceComparisonResultListItem> occurrenceComparisonResultListItems;
		public ObservableCollection<OccurrenceComparisonResultListItem> OccurrenceComparisonResultListItems
		{
			get
			{
				return occurrenceComparisonResultListItems;
			}
			set
			{
				occurrenceComparisonResultListItems = value;
				Notify("OccurrenceComparisonResultListItems");
			}
		}

		private void Cancel(object args)
		{
			DialogResult = false;
			Close();
		}

		private void Ok(object args)
		{
			DialogResult = true;
			Close();
		}
	}
}
