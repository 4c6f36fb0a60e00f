/*
 * Base class for a room dialog tab that holds a header, a tab type and a typed inner view model,
 * and loads the tab only when the room changes. Subclasses react through the OnLoad, OnUnload,
 * OnSelect and OnDeselect hooks and must implement Save.
 */
using System.ComponentModel;
using Desktop.Common.Events;
using Domain;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RoomDialog
{
	public abstract class TabWrapperBase<TViewModel> : ViewModelBase, ITabsViewModel where TViewModel : INotifyPropertyChanged
	{
		private AbstractRoom loadedRoom;

		public INotifyPropertyChanged ViewModel { get; }
		public RoomDialogTabType TabType { get; }
		public string Header { get; }

		protected TViewModel InternalViewModel { get; }

		protected TabWrapperBase(string header, RoomDialogTabType tabType, TViewModel viewModel)
		{
			Header = header;
			TabType = tabType;
			
			InternalViewModel = viewModel;
			ViewModel = InternalViewModel;
        }

		public void Load(AbstractRoom room)
		{
			// A null room, or a room with the same Id as the loaded one, is ignored, so repeated
			// loads do not reload the tab; Destroy clears the loaded room so the next Load runs
			// OnLoad again.
			if (room == null || loadedRoom != null && loadedRoom.Id == room.Id)
			{
				return;
			}

			loadedRoom = room;
			OnLoad(room);
		}

		protected virtual void OnLoad(AbstractRoom room)
		{
		}

		public void Destroy()
		{
			loadedRoom = null;
			OnUnload();
		}

		protected virtual void OnUnload()
		{
		}

		public abstract void Save();

		public virtual bool HasChanges()
		{
			return false;
		}

		public void Deselect()
		{
			OnDeselect();
		}

		public void Select()
		{
			OnSelect();
		}

		protected virtual void OnDeselect()
		{
		}

		protected virtual void OnSelect()
		{
		}
	}
}
