/*
 * Starts room linking by opening the link-room dialog service inside
 * DotNetDispatcher.ExecuteSafely. The command is titled from LANG_LINK and requires write room
 * permission.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.ArchiCAD.Classes;
using System.Collections.Generic;
using Infrastructure;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class LinkToRoomCommand : DesktopCommand
    {
        private readonly HasAtLeastWriteRoomPermission atLeastWriteRoomPermission;
        private readonly ILinkRoomDialogService linkRoomDialogService;

        public LinkToRoomCommand(Mediator scope, HasAtLeastWriteRoomPermission atLeastWriteRoomPermission,
            ILinkRoomDialogService linkRoomDialogService) : base(scope)
        {
            this.atLeastWriteRoomPermission = atLeastWriteRoomPermission;
            this.linkRoomDialogService = linkRoomDialogService;
        }

        public override string Title => Languages.Language.GetLang("LANG_LINK");

        /// <summary>
        /// Unlike the sibling commands, this builds a new one-element list on every call instead of
        /// caching it.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new List<IStaticPermissionCheck>
            {
                atLeastWriteRoomPermission
            };

        protected override void ExecuteCore(object parameter)
        {
            // Any out result from ExecuteSafely is dropped; the dialog is opened with an empty
            // string and false as its arguments.
            DotNetDispatcher.ExecuteSafely(() =>
            {
                linkRoomDialogService.ShowLinkRoomDialog(string.Empty, false);
            }, out var _);
        }
    }
}
