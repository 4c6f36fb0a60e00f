/*
 * Resolves article references from a URI into queued actions. It looks an article up by numeric id
 * or by item number. When an article is found, it queues an action that optionally runs a search
 * for the article's number and then selects it through the Mediator. The "details" post-search
 * action queues a second action that publishes a request to open the article dialog for whatever
 * is selected when that action runs. That second action therefore depends on the selection action
 * queued before it in the same list. Both methods only append to the scope's ActionList; nothing
 * is executed during these calls.
 */
namespace Desktop.Articles.Uri
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Desktop.Common.Events;
    using Desktop.Common.Perspective;
    using Desktop.Common.Uri;

    using Domain;
    using Domain.Services.Filter;

    using Frontend.Infrastructure.Notification;
    using static Frontend.Infrastructure.Notification.Messenger;

    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Read;

    public class ArticleUriHandler : UriHandlerBase<Article>, IArticleUriHandler
    {
        private readonly DbItemBuilder<Article> builder;

        public ArticleUriHandler(
            DbItemBuilder<Article> builder,
            ISearchFactory searchFactory,
            Func<Mediator> mediator)
            : base(mediator, searchFactory)
        {
            // "details" is the only accepted post-search action, matching the single case in
            // CreatePostSearchAction. "id" and "itemnumber" are the only allowed search columns.
            this.ValidPostSearchActions = new[] { "details" };
            this.AllowedSearchColumns = new HashSet<string> { "id", "itemnumber" };

            this.builder = builder;
        }

        public override string[] ValidPostSearchActions { get; }

        public override HashSet<string> AllowedSearchColumns { get; }

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true)
        {
            // FetchObjects always yields exactly one element, which is null when nothing matched.
            // FirstOrDefault therefore returns either the article or null.
            Article result = this.FetchObjects(identifierType, identifier).FirstOrDefault();

            if (result == null)
            {
                // On a miss the error message is stored on the activation event and no action is
                // queued.
                uriScope.ActivationEvent.ErrorMsg = Languages.Language.GetLang("LANG_ARTICLE_NOT_FOUND");
                return false;
            }

            // The lambda captures result and performSearch. When it runs, the optional search for
            // the article number comes first and the selection is set afterwards.
            // Mediator.Invoke() obtains the mediator at run time, not at queue time.
            uriScope.ActionList.AddLast(
                () =>
                {
                    if (performSearch)
                    {
                        this.PerformSearch(ModuleType.Articles, result.Number);
                    }

                    base.Mediator.Invoke().For<Article>().Selection.Set(result);
                });
            // SelectedItem is set immediately, before the queued selection action has run.
            uriScope.SelectedItem = result;
            return true;
        }

        public override void SetPostSearchFocus()
        {
            this.Mediator.Invoke().Focus.Set<ViewModels.ArticleListViewModel, Article>();
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            switch (action)
            {
                case "details":
                    this.AddArticleDialogRequestAction(uriScope.ActionList);
                    break;
                default:
                    return false;
            }

            return true;
        }

        public override IEnumerable<Article> FetchObjects(string identifierType, string identifier)
        {
            Article result = null;

            // Contains is used rather than equality, and this branch is checked first. Any
            // identifier type containing "id" is therefore looked up by id when the identifier
            // passes IsInt. A non-numeric identifier falls through to the item-number check below.
            if (identifierType.Contains("id", StringComparison.OrdinalIgnoreCase) && identifier.IsInt())
            {
                result = this.builder.GetItem(identifier);
            }
            else if (identifierType.Contains("itemnumber", StringComparison.OrdinalIgnoreCase))
            {
                // Exact match on Number; if several articles share the number, only the first
                // returned is used.
                result = this.builder.Filter<Article>(f => f.Where(r => r.Number).IsEqualTo(identifier)).Get().FirstOrDefault();
            }

            // Yields once even when neither branch matched, so callers get a single null element
            // rather than an empty sequence.
            yield return result;
        }

        /// <summary>
        /// The selection is read when the action runs, not when it is queued, so the dialog request
        /// sees the article selected by the action queued earlier.
        /// </summary>
        private void AddArticleDialogRequestAction(LinkedList<Action> actionList)
        {
            actionList.AddLast(
                () =>
                {
                    ReadOnlyCollection<Article> selectedArticles =
                        this.Mediator.Invoke().For<Article>().Selection.Get();
                    GlobalMessenger.Publish(new RequestArticleDialog(
                                                selectedArticles.FirstOrDefault(),
                                                selectedArticles,
                                                DialogSelectionBehavior.SetGlobalSelection));
                });
        }
    }
}
