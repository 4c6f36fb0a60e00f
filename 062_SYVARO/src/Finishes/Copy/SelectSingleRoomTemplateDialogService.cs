/*
 * Shows the room-template selection dialog for a list type. The view model is built around the
 * dialog before it is shown, with the template source resolved from the global container. After
 * ShowDialog returns, onOkAction runs only when DialogResult is true, and it receives
 * SelectedItem.
 */
using System;
using System.Windows;
using Domain;
using Desktop.Common.Views;
using Frontend.WPF.Dialogs.ViewFirst;
using SYVARO.Finishes.SelectRoomTemplate;
using Torvoza.Galtenix;
using Infrastructure.Framework.Configuration;
using Language = Torvoza.Galtenix.Language;

namespace SYVARO.Finishes.Copy
{
    public class SelectSingleRoomTemplateDialogService : ISelectSingleRoomTemplateDialogService
    {
        public void ShowDialog(int equipmentListTypeId, Action<RoomTemplate> onOkAction)
        {
            ItemSelectView dialog = new ItemSelectView(null) { Title = Language.Language.GetLang("LANG_SELECT_ROOM_TEMPLATE_OR_ITEM_LIST_TEMPLATE") };

            var roomTemplatesWithItemList = Configure.Instance.Container.Get<IRoomTemplatesWithItemList>();
            var selectSingleRoomTemplateViewModel = new SelectSingleRoomTemplateWithItemListViewModel(dialog, roomTemplatesWithItemList, equipmentListTypeId);

            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog(dialog);

            if (selectSingleRoomTemplateViewModel.DialogResult)
                onOkAction(selectSingleRoomTemplateViewModel.SelectedItem);
        }
    }
}
