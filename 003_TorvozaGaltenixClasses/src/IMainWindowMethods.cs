namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// What the client's main window opens on request: a room's data sheet, a room's equipment list
    /// (marking an item, or one occurrence of it) and an item. The CAD plug-ins' requests reach
    /// the client through it (005's WcfServiceProvider); ProjectWindow implements it.
    /// </summary>
    public interface IMainWindowMethods
    {
        void OpenRFPWindow(AbstractRoom oRoom);

        void OpenRoomEquipmentWindow(Room oRoom, Domain.EquipmentListType oListType);

        void OpenRoomEquipmentWindow(Room oRoom, Domain.EquipmentListType oListType, Article oArticle);

        void OpenRoomEquipmentWindow(Room oRoom, Domain.EquipmentListType oListType, int nArticleId, int nQuantiyId);

        void OpenArticleWindow(Article oArticle);
    }
}
