/*
 * Opens a modal dialog listing derived RDS field values for exactly one selected room whose status
 * is HasRDSWithOverwrittenData, requiring at least read room permission. Execution loads that room
 * into the shared field data manager. If there are no derived values, it shows an information box
 * instead. Otherwise it passes the values to a view model whose callback applies changes inside an
 * edit of the manager and then raises the room's after-edit event.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.OverwrittenData.Views;
using Desktop.Common.OverwrittenData.ViewModels;
using Domain;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Frontend.Infrastructure;
using Languages;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RDS.Commands
{
    public class ShowRdsDerivedValuesCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IWindowCacheProvider windowCacheProvider;
        private readonly IRoomRdsFieldDataManager roomRdsFieldDataManager;
        private readonly IUserPermission userPermission;
        private readonly IMessageBoxService messageBoxService;

        public ShowRdsDerivedValuesCommand(Mediator scope, GetMainWindow getMainWindow, IWindowCacheProvider windowCacheProvider, IRoomRdsFieldDataManager roomRdsFieldDataManager, IUserPermission userPermission, IMessageBoxService messageBoxService) : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.windowCacheProvider = windowCacheProvider;
            this.roomRdsFieldDataManager = roomRdsFieldDataManager;
            this.userPermission = userPermission;
            this.messageBoxService = messageBoxService;
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        public override string Title => Language.GetLang("LANG_OVERWRITTEN_VALUES");

        protected override bool CanExecuteCore(object parameter)
        {
            // Materialised so Count and First read one snapshot; zero or several selected rooms
            // disable the command.
            var rooms = Scope.For<Room>().Selection.Get().ToList();

            if (rooms.Count != 1)
            {
                return false;
            }

            return rooms.First().RdsType == RDSStatus.HasRDSWithOverwrittenData;
        }

        protected override void ExecuteCore(object parameter)
        {
            var room = Scope.For<Room>().Selection.Get().FirstOrDefault();
            if (room == null)
            {
                return;
            }

            // GetDerivedValues calls LoadById on every use, so the room is loaded once for this
            // check and again for the view model below.
            if (GetDerivedValues(room).Empty())
            {
                messageBoxService.Inform(Language.GetLang("LANG_NO_DERIVED_VALUES"), string.Empty);
                return;
            }

            var view = new OverwrittenDataView();
            var viewModel = new OverwrittenDataViewModel(GetDerivedValues(room), windowCacheProvider.RdsWindowCache, true, userPermission.RoomRights.HasLimitedPermission()) {
                Callback = (applyChanges) => {
                    // Changes run inside an edit of the shared manager, then FireAfter notifies
                    // room edit listeners, such as DeleteRDSCommand, which refreshes its enabled
                    // state on room item changes.
                    Scope.For<IRoomRdsFieldDataManager>().Edit.Execute(new[] { roomRdsFieldDataManager }, rdsMan => {
                        applyChanges();
                        Scope.For<Room>().Edit.FireAfter(room);
                        return true;
                    });
                }
            };

            FadeHelper.Show(() => DialogHelper.StaticShowModalDialog(view, viewModel), view, getMainWindow());
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastReadRoomPermission(userPermission) };
        }

        private IEnumerable<IDerivedFieldData> GetDerivedValues(Room room)
        {
            // The manager instance is shared with the dialog callback, so the callback edits
            // whichever room was loaded last.
            roomRdsFieldDataManager.LoadById(room.Id);
            return roomRdsFieldDataManager.GetAllDerivedData();
        }
    }
}
