/*
 * Provides the room template dialog's data-sheet tab, which wraps a sheet view model. It records
 * the dialog's template, loads the sheet and redraws it, and saves through the sheet. Unlike the
 * pane version, it loads synchronously and keeps its own unsaved-change check separate.
 */
using Desktop.Rooms.RDS;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RoomDialog.RDS
{
    /// <summary>
    /// The room template dialog's data-sheet tab: the sheet of the dialog's template with a save
    /// button.
    /// </summary>
    public class ShowRoomTemplateRdsTabViewModel : ViewModelBase<ShowRoomTemplateRdsTabView>
    {
        public ShowRoomTemplateRdsTabViewModel(ShowRoomTemplateRdsTabView view, RoomTemplateRdsViewModel roomTemplateRdsViewModel)
            : base(view)
        {
            RoomTemplateRdsViewModel = roomTemplateRdsViewModel;
            RoomTemplateRdsViewModel.CurrentRdsViewFilterChanged += () => RoomTemplateRdsViewModel.RefreshView();
            // Saving is disabled while the sheet is read-only. That state is re-queried only when
            // Load raises CanExecuteChanged.
            SaveCommand = new DelegateCommand(o => Save(), o => !RoomTemplateRdsViewModel.IsReadOnly);
        }

        public RoomTemplateRdsViewModel RoomTemplateRdsViewModel { get; }
        public DelegateCommand SaveCommand { get; }
        public RoomTemplate RoomTemplate { get; private set; }

        public void Load(RoomTemplate roomTemplate)
        {
            RoomTemplate = roomTemplate;
            // The sheet reads the dialog scope's selected template.
            RoomTemplateRdsViewModel.Load();
            RoomTemplateRdsViewModel.RefreshView();
            // Loading can change the sheet's read-only state, so the save button re-checks after
            // each load.
            SaveCommand.RaiseCanExecuteChanged();
        }

        public void Save()
        {
            RoomTemplateRdsViewModel.Save();
        }

        public bool HasChanges()
        {
            return RoomTemplateRdsViewModel.HasUnsavedChanges();
        }
    }
}
