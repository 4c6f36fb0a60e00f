/*
 * Reads a VirtualizingCollection page by page from a five-item provider. The tests check that
 * reading by index yields the provider's items in order across page boundaries. They also check
 * that a provider update made while refresh is deferred is applied when the deferral ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.Lists;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The paged item list (VirtualizingCollection): items are fetched a page at a time from the
    // list's IItemsProvider and read by index, and a provider update reloads the view.
    public class VirtualizingListTests
    {
        /// <summary>
        /// FetchRange ignores the sort descriptions. Skip and Take make the last page shorter when
        /// the count is not a multiple of the page size. Update raises Updated.
        /// </summary>
        private sealed class Provider : IItemsProvider<string>
        {
            public List<string> Items = new List<string> { "a", "b", "c", "d", "e" };

            public event EventHandler Updated;

            public int Count => Items.Count;

            public IReadOnlyCollection<string> FetchRange(int startIndex, int pageCount, SortDescriptionCollection sortDescriptions) =>
                Items.Skip(startIndex).Take(pageCount).ToList();

            public void Update() => Updated?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void Items_read_by_index_come_from_their_fetched_page()
        {
            // With a page size of 2, the five items come from pages [a, b], [c, d] and a last page
            // holding only [e].
            var list = new VirtualizingCollection<string>(new Provider(), 2);

            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, Enumerable.Range(0, list.Count).Select(i => list[i]).ToArray());
        }

        [Fact]
        public void A_provider_update_while_refresh_is_deferred_reloads_when_the_deferral_ends()
        {
            var provider = new Provider();
            var list = new VirtualizingCollection<string>(provider, 2);
            // Count is read before the change, so the list has already loaded the first count of
            // 5.
            Assert.Equal(5, list.Count);

            // The update inside the block is not reloaded until the deferral is disposed, and
            // afterwards Count reflects the sixth item.
            using (((ICollectionView)list).DeferRefresh())
            {
                provider.Items.Add("f");
                provider.Update();
            }

            Assert.Equal(6, list.Count);
        }
    }
}
