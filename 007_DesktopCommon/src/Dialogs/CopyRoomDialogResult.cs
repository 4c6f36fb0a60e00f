using Domain;

namespace Desktop.Common.Dialogs
{
    /// <summary>
    /// What the user chose in the copy rooms dialog: how many copies, into which room level.
    /// </summary>
    public class CopyRoomDialogResult
    {
        public int CopyCount { get; set; }

        public RoomLevel TargetRoomLevel { get; set; }
    }
}
