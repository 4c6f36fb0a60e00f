/*
 * Contract for one room dialog tab: it wraps an inner view model with a tab type and a header,
 * loads from a room, and handles saving, change detection, selection and teardown.
 */
using System.ComponentModel;
using Domain;
using Desktop.Common.Events;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RoomDialog
{
    public interface ITabsViewModel : IViewModelBase
    {
        INotifyPropertyChanged ViewModel { get; }
        RoomDialogTabType TabType { get; }
        string Header { get; }
        void Load(AbstractRoom room);
        void Destroy();
        void Save();
        bool HasChanges();
        void Deselect();
        void Select();
    }
}
