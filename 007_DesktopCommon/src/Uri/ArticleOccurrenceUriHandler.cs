/*
 * Occurrence URI handler keyed by article. It gives the base handler the occurrence's ArticleId as
 * the search id, and it shows the occurrence list pane with the occurrence selected. The mediator
 * and main view factories passed to the base are called here for each request.
 */
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using System;

namespace Desktop.Common.Uri
{
    public class ArticleOccurrenceUriHandler : OccurrenceUriHandler
    {
        public ArticleOccurrenceUriHandler(Func<Mediator> mediator, OccurrenceMapperBuilder builder, Func<UriHandlerMapper> handlerMapper, OccurrenceMapper occurrenceMapper, ISearchFactory searchFactory, Func<IPerspectiveModule> mainView)
            : base(mediator, builder, handlerMapper, occurrenceMapper, searchFactory, mainView)
        {
        }

        protected override int GetOccurrenceSearchId(Occurrence occurrence)
        {
            return occurrence.ArticleId;
        }

        protected override void ShowPaneAndGiveItFocus(Occurrence occurrence)
        {
            var occurrenceViewModelType = typeof(OccurrenceListViewModel);
            MainView().Views.Show(occurrenceViewModelType);
            // The scope is fetched once, so the delayed focus call and the selection below use the
            // same mediator instance.
            var scope = Mediator();
            // Focus is queued through DelayedExecution with 500, while the selection on the next
            // line is set immediately.
            DispatcherHelper.DelayedExecution(() => scope.Focus.Set<OccurrenceListViewModel, Occurrence>(), 500);
            scope.For<Occurrence>().Selection.Set(occurrence);
        }
    }
}
