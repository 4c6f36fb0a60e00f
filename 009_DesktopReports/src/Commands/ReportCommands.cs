/*
 * Defines the string ids of the report selection commands. The button value classes pass these to
 * their base constructor; TenderButtonValue, for example, uses ChooseTender. The string value, not
 * the constant's name, is what identifies a command, and changing a value changes the id
 * everywhere the constant is used.
 */
namespace Desktop.Reports.Commands
{
    public static class ReportCommands
    {
        public const string ChooseAgreement = "ChooseAgreement";

        public const string ChooseBudgetGroup = "ChooseBudgetGroup";

        public const string ChooseFunctionProgramFlag = "ChooseFPFlag";

        /// <summary>
        /// Item constants map to "Article" strings, so ChooseItem is "ChooseArticleItems", not
        /// "ChooseItem".
        /// </summary>
        public const string ChooseItem = "ChooseArticleItems";

        public const string ChooseItemClassification = "ChooseArticleClassification";

        public const string ChooseItemData = "ChooseArticleSpesefication";

        public const string ChooseItemDataFlag = "ChooseArticleFlag";

        public const string ChooseItemGroup = "ChooseArticleLevel";

        public const string ChooseItemListTemplate = "ChooseEquipmentStandardRooms";

        public const string ChooseItemListType = "ChooseEquipmentList";

        public const string ChooseItemWithSubItems = "ChooseArticleWithSubArticleItems";

        public const string ChooseOccurrenceClassification = "ChooseOccurrenceClassification";

        public const string ChooseOwner = "ChooseOwner";

        public const string ChooseOrder = "ChooseOrder";

        public const string ChoosePriority = "ChoosePriority";

        public const string ChooseResponsibility = "ChooseResponsibility";

        public const string ChooseRoom = "ChooseRoomItemFuncNos";

        public const string ChooseRoomClassification = "ChooseRoomClassification";

        public const string ChooseRoomData = "ChooseRFPSpesefication";

        public const string ChooseRoomDataFlag = "ChooseRFPFlag";

        public const string ChooseRoomDataTemplate = "ChooseRFPStandardRooms";

        public const string ChooseRoomDataViewFilter = "ChooseRfpView";

        /// <summary>
        /// ChooseRoomFunction carries the id "ChooseRoomLevel" and is the command
        /// RoomLevelButtonValue is bound to.
        /// </summary>
        public const string ChooseRoomFunction = "ChooseRoomLevel";

        public const string ChooseRoomFunctionStructureLevel = "ChooseRoomFunctionStructureDepth";

        public const string ChooseRoomGroup = "ChooseZones";

        /// <summary>
        /// RoomGroupTypeButtonValue uses this zone-type id, while ChooseRoomGroup above is
        /// "ChooseZones".
        /// </summary>
        public const string ChooseRoomGroupType = "ChooseZoneType";

        /// <summary>
        /// This is the only id here that starts with "Select" rather than "Choose", and
        /// RoomListColumnsButtonValue uses it.
        /// </summary>
        public const string ChooseRoomListColumns = "SelectRoomListColumns";

        public const string ChooseRoomTemplate = "ChooseStandardRooms";

        public const string ChooseRoomTemplateOrRoomDataTemplate = "ChooseStandardRoomsWithRFPTemplate";

        public const string ChooseRoomWithItemList = "ChooseRoomItemWithEquipmentFuncNos";

        public const string ChooseRoomWithRoomData = "ChooseRoomItemWithRFPFuncNos";

        public const string ChooseTender = "ChooseTender";

        public const string ChooseTenderGroup = "ChooseTenderGroup";

        public const string ChooseMidafenSystemClassification = "ChooseTdbSystemClassification";
    }
}
