/*
 * A settable flag telling whether sub-articles are shown.
 */
namespace Desktop.Rooms.Commands
{
    public interface IShowSubArticlesStatus
    {
        bool ShowSubArticles { get; set; }
    }
}
