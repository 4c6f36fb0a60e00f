/*
 * Opens a multi-select search dialog for rooms. The injected factory supplies the tree and filter
 * configuration for the equipment list type, and the confirmation action receives the selected
 * rooms.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Services;
using Frontend.WPF;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Desktop.Common.Search;
using SYVARO.Views.Search;
using Room = Domain.Room;
using RoomLevel = Domain.RoomLevel;

namespace SYVARO.Finishes.Copy
{
    public class SelectMultipleRoomsDialogService : ISelectMultipleRoomsDialogService
    {
        private readonly ISelectRoomDialogParameterFactory parameterFactory;

        public SelectMultipleRoomsDialogService(ISelectRoomDialogParameterFactory parameterFactory)
        {
            this.parameterFactory = parameterFactory;
        }

        public void ShowDialog(int equipmentListTypeId, Action<IEnumerable<Room>> onOkAction)
        {
            var parameters = parameterFactory.BuildSearchAndTreeViewParameters(equipmentListTypeId);

            // The view model is built around a new view titled with the LANG_CHOOSE_ARTICLE text,
            // an empty room list, a fresh SqlExecuter with the current project, and the default
            // TreeLoadingStrategy; only its View is kept and passed to the shared dialog service.
            var view = new SearchMultipleDialogViewModel<RoomLevel, Room>(
                    new SearchMultipleDialogView(null, Language.GetLang("LANG_CHOOSE_ARTICLE")),
                    onOkAction, parameters, new List<Room>(),
                    new DbItemMapperBuilderFactory(new SqlExecuter(ErrorHandling.ErrorMessage), ProjectBase.CurrentInstance),
                    default(TreeLoadingStrategy)).View;

            DialogServiceBase.CommonDialogService.ShowDialog(view);
        }
    }
}
