/*
 * Shows the copy-or-move room level dialog and reports back through an untyped callback.
 */
using System;
using Desktop.Common.Search;

namespace Desktop.Rooms.Services
{
    public interface ICopyOrMoveRoomLevelDialogService
    {
        void ShowCopyOrMoveRoomLevelDialog(Action<object> callback);
    }
}
