/*
 * Wraps a SynchronizeWithRoomType so it can be shown as a localized label. ToString maps All,
 * RoomLevel and Selected to language strings. Any other value, or a null lookup result, gives an
 * empty string.
 */
using Languages;

namespace Desktop.Ifc.Dialogs
{
    public class SynchronizeWithRoomOption
    {
        public SynchronizeWithRoomOption(SynchronizeWithRoomType syncType)
        {
            SyncType = syncType;
        }

        public SynchronizeWithRoomType SyncType { get; set; }

        public override string ToString()
        {
            return GetSyncTypeName() ?? "";
        }

        private string GetSyncTypeName()
        {
            switch(SyncType)
            {
                case SynchronizeWithRoomType.All:
                    return Language.GetLang("LANG_ALL_ROOMS");
                case SynchronizeWithRoomType.RoomLevel:
                    return Language.GetLang("LANG_ONLY_SELECTED_ROOM_LEVEL");
                case SynchronizeWithRoomType.Selected:
                    return Language.GetLang("LANG_ONLY_SELECTED_ROOMS");
                default:
                    return string.Empty;
            }
        }
    }
}
