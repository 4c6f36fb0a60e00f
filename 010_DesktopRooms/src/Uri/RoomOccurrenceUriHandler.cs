/*
 * Specializes the base occurrence link handler for rooms: the search key for an occurrence is its
 * room id. Showing a found occurrence opens the OccurrencesInRoomListViewModel pane, selects the
 * occurrence in the mediator scope and moves focus to that list. The mediator and the main view
 * are obtained through factory delegates, invoked each time a pane is shown.
 */
namespace Desktop.Rooms.Uri
{
    using System;

    using Desktop.Common.MainViews;
    using Desktop.Common.Uri;

    using Desktop.Rooms.Occurrences;

    using Domain;
    using Domain.Services.Filter;
    using Frontend.Infrastructure.Notification;

    using Frontend.WPF.Multithreading;

    public class RoomOccurrenceUriHandler : OccurrenceUriHandler, IRoomOccurrenceUriHandler
    {
        public RoomOccurrenceUriHandler(Func<Mediator> mediator, OccurrenceMapperBuilder builder, Func<UriHandlerMapper> handlerMapper, OccurrenceMapper occurrenceMapper, ISearchFactory searchFactory, Func<IPerspectiveModule> mainView)
            : base(mediator, builder, handlerMapper, occurrenceMapper, searchFactory, mainView)
        {
        }

        /// <summary>
        /// The room id, not an occurrence id, is what the base search runs on.
        /// </summary>
        protected override int GetOccurrenceSearchId(Occurrence occurrence)
        {
            return occurrence.RoomId;
        }

        protected override void ShowPaneAndGiveItFocus(Occurrence occurrence)
        {
            var type = typeof(OccurrencesInRoomListViewModel);

            this.MainView.Invoke().Views.Show(type);

            var focusScope = this.Mediator.Invoke();

            // Focus is requested through a dispatcher call delayed by 500 ms, while the selection
            // below is set at once.
            DispatcherHelper.DelayedExecution(() =>
            {
                focusScope.Focus.Set<OccurrencesInRoomListViewModel, Occurrence>();
            }, 500);

            focusScope.For<Occurrence>().Selection.Set(occurrence);
        }
    }
}
