/*
 * Checks that a link's search reaches the messenger of the linked perspective and no other. The
 * search is queued through a minimal UriHandlerBase subclass. The test subscribes handlers on the
 * Rooms and Articles messengers of the shared MessengerList. The handler only builds the search
 * into the link's action list. The ExternalSearchEvent is published only when those actions run.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Events;
using Desktop.Common.Perspective;
using Desktop.Common.Uri;
using Domain;
using Frontend.Infrastructure.Notification;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// A galtenix:// link's search goes, through the link handler base, to the search pane of
    /// the perspective named in the link only (each perspective has its own messenger).
    /// </summary>
    public class UriSearchTests
    {
        [Fact]
        public void ALinkSearchReachesOnlyThePerspectiveItNames()
        {
            var received = new List<string>();
            Action<ExternalSearchEvent> onRooms = e => received.Add("rooms:" + e.SearchString);
            Action<ExternalSearchEvent> onArticles = e => received.Add("articles:" + e.SearchString);
            MessengerList.Instance.GetOrAddForPerspective(ModuleType.Rooms).SubscribeTo(onRooms);
            MessengerList.Instance.GetOrAddForPerspective(ModuleType.Articles).SubscribeTo(onArticles);

            // The link names Room while the handler subscribed on Rooms. The final assertion shows
            // both names give the same messenger, which is why rooms receives the search.
            var link = new UriActivationScope(new Queue<string>(new[] { "room", "1.01" }), null) { Perspective = ModuleType.Room };
            // CreateSearch only queues an action on the link and returns true; nothing is
            // published at this point.
            Assert.True(new RoomLinks().CreateSearch("1.01", link));
            Assert.Empty(received);

            // Running the queued actions publishes the search, and the Articles handler receives
            // nothing.
            foreach (var action in link.ActionList)
            {
                action();
            }

            Assert.Equal(new[] { "rooms:1.01" }, received);
            Assert.Same(MessengerList.Instance.GetOrAddForPerspective(ModuleType.Rooms), MessengerList.Instance.GetOrAddForPerspective(ModuleType.Room));
            // Keeps both subscribed delegates from being collected before the assertions have run.
            GC.KeepAlive(onRooms);
            GC.KeepAlive(onArticles);
        }

        /// <summary>
        /// The smallest link handler: the base's text search is what runs.
        /// </summary>
        private sealed class RoomLinks : UriHandlerBase<Room>
        {
            public RoomLinks() : base(() => new Mediator("test"), null)
            {
            }

            /// <summary>
            /// Every override answers empty or false, so none of them adds to the search the base
            /// builds.
            /// </summary>
            public override string[] ValidPostSearchActions => new string[0];

            public override HashSet<string> AllowedSearchColumns => new HashSet<string>();

            public override bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true) => false;

            public override bool CreatePostSearchAction(string action, UriActivationScope uriScope) => false;

            public override IEnumerable<Room> FetchObjects(string identifierType, string identifier) => new Room[0];
        }
    }
}
