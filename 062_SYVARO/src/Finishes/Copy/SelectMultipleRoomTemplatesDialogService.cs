/*
 * Opens the window for selecting several room templates and wires its view model to the given
 * equipment list type and confirmation action.
 */
using System;
using System.Collections.Generic;
using Domain;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Library;

namespace SYVARO.Finishes.Copy
{
    public class SelectMultipleRoomTemplatesDialogService : ISelectMultipleRoomTemplatesDialogService
    {
        public void ShowDialog(int equipmentListTypeId, Action<IEnumerable<RoomTemplate>> onOkAction)
        {
            var window = new SYVARO.Finishes.SelectRoomTemplate.SelectMultipleRoomTemplatesWithItemListView();

            var viewModel = window.DataContext as SelectRoomTemplate.SelectMultipleRoomTemplatesWithItemListViewModel;
            // If the window's DataContext is not that view model type, the window is still shown,
            // but Load is not called and RequestCloseAction is not wired to Close.
            if (viewModel != null)
            {
                viewModel.Load(equipmentListTypeId, onOkAction);
                viewModel.RequestCloseAction += window.Close;
            }

            DialogServiceBase.CommonDialogService.ShowDialog(window);
        }
    }
}
