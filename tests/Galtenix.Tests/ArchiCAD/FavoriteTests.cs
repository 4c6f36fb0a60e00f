/*
 * Exercises FavoriteService over a fake host that implements all four of its host interfaces.
 * Asking for a favourite only queues work, and the queued work runs when the context is entered.
 * The caller's callback runs only after the host reports success. The last test swaps in the
 * add-in's real context proxy, reached by reflection, to show that several queued requests run in
 * order on one context entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // Create favourites from items: FavoriteService, with the native side of the add-on played by
    // FavoriteHost. A favourite belongs to an item by carrying the item's number as its name; the host work
    // waits for the host's next entry into the add-in context.
    public class FavoriteTests
    {
        private readonly FavoriteHost host = new FavoriteHost();
        private readonly FavoriteService service;

        public FavoriteTests()
        {
            // One FavoriteHost stands in for reading favourites, the context proxy, creation and
            // deletion, so every effect lands in its lists.
            service = new FavoriteService(host, host, host, host);
        }

        /// <summary>
        /// A fresh object item on each call, always with guid obj-7, which the host records as the
        /// source of a created favourite.
        /// </summary>
        private static ACObjectItem Chair() => new ACObjectItem(new ACElementInfo { Guid = "obj-7", TypeName = "Object" }, () => null, () => null);

        [Fact]
        public void A_favourite_is_made_from_the_object_under_the_item_number_on_the_next_context_entry()
        {
            // An existing favourite under another number must not count as this item's own, so
            // creation stays allowed.
            host.Favorites.Add(new ACFavorite { Name = "A-2" });
            var item = new Article { Number = "A-1" };
            ACFavorite? made = null;

            Assert.True(service.CanCreateFavoriteFor(item, Chair()));
            Assert.False(service.CanDeleteFavoriteFor(item));
            Assert.True(service.CreateFavoriteFor(item, Chair(), f => made = f));
            // Still null because CreateFavoriteFor only queued the work on the host; nothing runs
            // before EnterContext.
            Assert.Null(made);

            host.EnterContext();

            // Draining the queue creates the favourite from obj-7 under the item number A-1 and
            // then hands it to the callback.
            Assert.Equal("A-1", made?.Name);
            Assert.Equal(("obj-7", "A-1"), host.CreatedFrom.Single());
            // The service reads the host's list afresh, so the new A-1 favourite now blocks
            // another creation and allows deletion.
            Assert.False(service.CanCreateFavoriteFor(item, Chair()));
            Assert.True(service.CanDeleteFavoriteFor(item));
        }

        [Fact]
        public void The_callback_runs_only_when_the_host_did_the_work()
        {
            var item = new Article { Number = "A-3" };
            var called = 0;
            // With Refuse set, the host's create and delete both return false.
            host.Refuse = true;

            service.CreateFavoriteFor(item, Chair(), f => called++);
            service.DeleteFavoriteFor(item, () => called++);
            host.EnterContext();

            // Neither callback ran and nothing was created for A-3, since both host calls failed.
            Assert.Equal(0, called);
            Assert.Empty(host.Favorites);
        }

        // The add-in's own context (ArchiCADContext, reached through the subscriber the host calls) runs every
        // piece of host work asked for before the host's next entry.
        [Fact]
        public void Favourites_asked_for_before_the_host_enters_the_context_are_all_made_on_its_next_entry()
        {
            // Looks up the add-in's context type by its full name and reads its static Proxy
            // property. With throwOnError true, a missing type fails the test with an exception.
            var context = (IArchiCADContextProxy)typeof(ArchiCADContextSubscriber).Assembly
                .GetType("Torvoza.Galtenix.ArchiCAD.ArchiCADContext", true).GetProperty("Proxy").GetValue(null);
            var subscriber = new ArchiCADContextSubscriber();
            // Only the context proxy is the real one here; reading, creating and deleting
            // favourites still go to the fake host.
            var favorites = new FavoriteService(host, context, host, host);

            favorites.CreateFavoriteFor(new Article { Number = "A-4" }, Chair(), f => { });
            favorites.CreateFavoriteFor(new Article { Number = "A-5" }, Chair(), f => { });
            // The subscriber's context entry is what makes the real context run its pending work,
            // here both requests.
            subscriber.NotifyContextEntry();

            // The order A-4 then A-5 shows the requests ran in the order they were asked for.
            Assert.Equal(new[] { "A-4", "A-5" }, host.Favorites.Select(f => f.Name));
        }

        private sealed class FavoriteHost : ICanGetFavorites, IArchiCADContextProxy, ICanCreateFavoriteFromInstance, ICanDeleteFavorite
        {
            /// <summary>
            /// First in, first out. EnterContext dequeues until the queue is empty, so work queued
            /// while draining also runs in the same entry.
            /// </summary>
            private readonly Queue<Action> pending = new Queue<Action>();
            public readonly List<ACFavorite> Favorites = new List<ACFavorite>();
            public readonly List<(string, string)> CreatedFrom = new List<(string, string)>();
            public bool Refuse;

            /// <summary>
            /// Returns a copy, so a caller enumerating favourites is unaffected by favourites added
            /// or removed meanwhile.
            /// </summary>
            public IEnumerable<ACFavorite> GetFavorites() => Favorites.ToList();

            public void ExecuteOnNextContextEntry(Action action) => pending.Enqueue(action);

            public void EnterContext()
            {
                while (pending.Count > 0) pending.Dequeue()();
            }

            public bool CreateFavoriteFromInstance(string guid, string name)
            {
                if (Refuse) return false;
                CreatedFrom.Add((guid, name));
                Favorites.Add(new ACFavorite { Name = name });
                return true;
            }

            /// <summary>
            /// False when refused or when no favourite has that name; otherwise every favourite
            /// with that name is removed.
            /// </summary>
            public bool DeleteFavorite(string name) => !Refuse && Favorites.RemoveAll(f => f.Name == name) > 0;
        }
    }
}
