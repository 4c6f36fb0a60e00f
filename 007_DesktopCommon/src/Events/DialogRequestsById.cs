using System;
using System.Collections.Generic;
using Desktop.Common.Lists;
using Desktop.Common.Search;
using Domain;
using Domain.Services.IntegrityRules;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the room dialog on a room known by id (the VO windows and the integrity rule list
    /// know only ids): the client reads the rooms and asks for the room dialog.
    /// </summary>
    public sealed class RequestRoomDialogById<TRoom> where TRoom : AbstractRoom, new()
    {
        /// <param name="availableRoomIds">The rooms the dialog can step through; none when null.</param>
        /// <param name="secondaryItemId">For the equipment list tab: the equipment list type to open.</param>
        /// <param name="occurrenceIds">The occurrences to select in it.</param>
        public RequestRoomDialogById(int roomId, IEnumerable<int> availableRoomIds = null, RoomDialogTabType dialogType = default(RoomDialogTabType),
            int secondaryItemId = 0, IEnumerable<int> occurrenceIds = null)
        {
            RoomId = roomId;
            AvailableRoomIds = availableRoomIds;
            DefaultTab = dialogType;
            TabTypeId = secondaryItemId;
            OccurrenceIds = occurrenceIds;
        }

        public int RoomId { get; }
        public IEnumerable<int> AvailableRoomIds { get; }
        public RoomDialogTabType DefaultTab { get; }
        public int TabTypeId { get; }
        public IEnumerable<int> OccurrenceIds { get; }
    }

    /// <summary>
    /// Asks for the item dialog on an item known by id, with the ids of the items it can step
    /// through.
    /// </summary>
    public sealed class RequestArticleDialogById
    {
        public RequestArticleDialogById(int articleId, IEnumerable<int> articleIdsToIterateOver = null,
            DialogSelectionBehavior dialogSelectionBehavior = DialogSelectionBehavior.SetGlobalSelection)
        {
            ArticleId = articleId;
            ArticleIdsToIterateOver = articleIdsToIterateOver;
            DialogSelectionBehavior = dialogSelectionBehavior;
        }

        public int ArticleId { get; }
        public IEnumerable<int> ArticleIdsToIterateOver { get; }
        public DialogSelectionBehavior DialogSelectionBehavior { get; }
    }

    /// <summary>Asks the user to pick one room level (a leaf of the room level tree).</summary>
    public sealed class RequestSelectSingleRoomFunctionEvent
    {
        public RequestSelectSingleRoomFunctionEvent(Action<RoomLevel> onOkCallback, string title)
        {
            OnOkCallback = onOkCallback;
            Title = title;
        }

        public Action<RoomLevel> OnOkCallback { get; }
        public string Title { get; }
    }

    /// <summary>Asks for the property dialog of (template) occurrences.</summary>
    public sealed class RequestOccurrencePropertyDialogEvent<T> where T : AbstractOccurrence
    {
        public RequestOccurrencePropertyDialogEvent(IEnumerable<T> occurrences)
        {
            Occurrences = occurrences;
        }

        public IEnumerable<T> Occurrences { get; }
    }

    /// <summary>
    /// Asks for the dialog that picks several items from the item tree and search, starting from
    /// the default selection; the prepopulated list (optional) offers items of a level.
    /// </summary>
    public sealed class RequestSelectMultipleArticlesDialog
    {
        public RequestSelectMultipleArticlesDialog(Action<IList<Article>> okAction, TreeListSelectionDialogParameters<ArticleLevel, Article> parameters,
            IList<Article> defaultSelection, NamedEntityParameters<Article> prepopulatedListOptions, int? articleLevelId = null)
        {
            OkAction = okAction;
            SearchAndTReeViewParameters = parameters;
            DefaultSelection = defaultSelection;
            PrepopulatedListOptions = prepopulatedListOptions;
            ArticleLevelId = articleLevelId;
        }

        public Action<IList<Article>> OkAction { get; }
        public TreeListSelectionDialogParameters<ArticleLevel, Article> SearchAndTReeViewParameters { get; }
        public IList<Article> DefaultSelection { get; }
        public NamedEntityParameters<Article> PrepopulatedListOptions { get; }
        public int? ArticleLevelId { get; }
    }

    /// <summary>Asks for the list of an integrity rule check's results.</summary>
    public sealed class RequestIntegrityRuleCheckResultListDialog
    {
        public bool CheckForOverspecified { get; set; }
        public IList<IntegrityRuleCheckResult> RuleCheckResults { get; set; }
    }

    /// <summary>Asks the client to run its open-IFC-file command.</summary>
    public sealed class OpenIfcFile
    {
    }
}
