/*
 * Presents one equipment list of a room template as a dialog tab, implementing the tab contract
 * directly rather than through TabWrapperBase. Header and Id come from the list type. Load, Save
 * and HasChanges go to the selector view model, while Select, Deselect and Destroy reach its inner
 * equipment list view model only when one is set.
 */
using System.ComponentModel;
using Desktop.Common.Events;
using Desktop.Rooms.EquipmentList.RoomTemplates;
using Domain;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomTemplateEquipmentListWrapper : ViewModelBase, ITabsViewModel, IEquipmentListTab
    {
        private readonly EquipmentListTypeSelectorViewModel viewModel;

        public RoomTemplateEquipmentListWrapper(EquipmentListType equipmentListType, EquipmentListTypeSelectorViewModel viewModel)
        {
            this.viewModel = viewModel;
            Header = equipmentListType.Name;
            EquipmentListId = equipmentListType.Id;
            EquipmentListType = equipmentListType;
        }

        public INotifyPropertyChanged ViewModel => viewModel;
        
        public RoomDialogTabType TabType => RoomDialogTabType.EquipmentList;
        
        public string Header { get; }
        
        public int EquipmentListId { get; }

        public EquipmentListType EquipmentListType { get; set; }

        public void Load(AbstractRoom room)
        {
            // Expects a RoomTemplate; any other AbstractRoom makes the cast throw.
            viewModel.Load((RoomTemplate)room);
        }

        public void Destroy()
        {
            // Acts as this tab's unload; does nothing when no inner list view model is set.
            viewModel.EquipmentListViewModel?.Unload();
        }

        public void Save()
        {
            viewModel.Save();
        }

        public bool HasChanges()
        {
            return viewModel.HasChanges();
        }

        public void Deselect()
        {
            viewModel.EquipmentListViewModel?.OnDeactivate();
        }

        public void Select()
        {
            viewModel.EquipmentListViewModel?.OnActivate();
        }
    }
}
