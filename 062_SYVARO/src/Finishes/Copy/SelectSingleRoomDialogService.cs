/*
 * Opens the single-room picker. It builds the parameters for the list type through the injected
 * factory, pairs them with the OK callback in a search dialog view model, and shows that model's
 * view through the shared dialog service.
 */
using Desktop.Common.Dialogs;
using Frontend.WPF.Dialogs.ViewFirst;

using SYVARO.Views.Search;
using Desktop.Common.Search;

using Domain;

namespace SYVARO.Finishes.Copy
{
    public class SelectSingleRoomDialogService : ISelectSingleRoomDialogService
    {
        private readonly ISelectRoomDialogParameterFactory parameterFactory;

        public SelectSingleRoomDialogService(ISelectRoomDialogParameterFactory parameterFactory)
        {
            this.parameterFactory = parameterFactory;
        }

        public void ShowDialog(int equipmentListTypeId, System.Action<Room> onOkAction)
        {
            var parameters = parameterFactory.BuildSearchAndTreeViewParameters(equipmentListTypeId);

            SearchSingleDialogView dialog = new SearchSingleDialogViewModel<RoomLevel, Room>(new SearchSingleDialogView(null), onOkAction, parameters).View;
            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog(dialog);
        }
    }
}
