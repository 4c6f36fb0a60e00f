/*
 * Shows a modal dialog for choosing a room level. The injected SQL executer, property mapper and
 * project service go to the view model, along with the caller's callback.
 */
using System;
using Desktop.Rooms.Dialogs;
using Domain;
using Domain.Services;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Rooms.Services
{
    public class CopyOrMoveRoomLevelDialogService : ICopyOrMoveRoomLevelDialogService
    {
        private readonly ISqlExecuter                          executer;
        private readonly IItemPropertyMapper<RoomLevel> roomLevelPropertyMapper;
        private readonly IProjectService       projectService;
        
        public CopyOrMoveRoomLevelDialogService(ISqlExecuter     executer,
                                                IItemPropertyMapper<RoomLevel> roomLevelPropertyMapper,
                                                IProjectService    projectService)
        {
            this.executer                      = executer;
            this.roomLevelPropertyMapper = roomLevelPropertyMapper;
            this.projectService        = projectService;
        }
        
        public void ShowCopyOrMoveRoomLevelDialog(Action<object> callback)
        {
            // The view created here must be a Window, because it is cast to one for the modal
            // display; otherwise the cast throws InvalidCastException.
            var vm = new SelectRoomLevelViewModel(new SelectRoomLevelView(), callback, this.executer, this.roomLevelPropertyMapper, this.projectService, true);
            DialogHelper.StaticShowModalDialog((System.Windows.Window)vm.View, vm);
        }
    }
}
