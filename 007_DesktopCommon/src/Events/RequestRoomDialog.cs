using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the room (or room template) dialog on a room, with the rooms the dialog can step
    /// through, the tab to open on (TabTypeId picks the equipment list for the equipment list tab)
    /// and the occurrences to select in it.
    /// </summary>
    public sealed class RequestRoomDialog<TRoom> where TRoom : AbstractRoom, new()
    {
        public RequestRoomDialog(TRoom room, IEnumerable<TRoom> rooms, RoomDialogTabType defaultTab = default(RoomDialogTabType), int tabTypeId = 0,
            IEnumerable<AbstractOccurrence> occurrences = null)
        {
            Room = room;
            Rooms = rooms ?? Enumerable.Empty<TRoom>();
            DefaultTab = defaultTab;
            TabTypeId = tabTypeId;
            Occurrences = occurrences ?? Enumerable.Empty<AbstractOccurrence>();
        }

        public TRoom Room { get; }
        public IEnumerable<TRoom> Rooms { get; }
        public RoomDialogTabType DefaultTab { get; }
        public int TabTypeId { get; }
        public IEnumerable<AbstractOccurrence> Occurrences { get; }
    }

    /// <summary>
    /// Asks for the item dialog on an item, with the items the dialog can step through and how
    /// its selection follows the main selection.
    /// </summary>
    public sealed class RequestArticleDialog
    {
        public RequestArticleDialog(Article article, IEnumerable<Article> articles, DialogSelectionBehavior dialogSelectionBehavior = DialogSelectionBehavior.SetGlobalSelection)
        {
            Article = article;
            Articles = articles ?? Enumerable.Empty<Article>();
            DialogSelectionBehavior = dialogSelectionBehavior;
        }

        public Article Article { get; }
        public IEnumerable<Article> Articles { get; }
        public DialogSelectionBehavior DialogSelectionBehavior { get; }
    }
}
