/*
 * Declares services that open link dialogs for an article or a room; only the room one returns a
 * bool.
 */
namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    public interface ILinkArticleDialogService
    {
        void Show(string guid, bool newArticle);
    }

    public interface ILinkRoomDialogService
    {
        bool ShowLinkRoomDialog(string guid, bool newRoom);
    }
}
