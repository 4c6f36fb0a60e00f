/*
 * Two panes subscribe to the Item context of one Mediator. They record every selection and edit
 * they hear, and can cancel a selection change through the Before event. The tests check that a
 * sender does not hear its own selection and that a veto keeps the old selection. They also check
 * that clearing an empty selection announces nothing, and that edits are announced only when every
 * item succeeds. RemoveAllHandlersFor silences one pane, and Clear replaces every context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The perspective mediator through which the panes share selection and announce edits
    // (Frontend.Infrastructure.Notification): one context per item type, events held weakly per view.
    public class NotificationTests
    {
        private sealed class Item
        {
        }

        // A pane's view model: it subscribes its own methods, as the panes do.
        private sealed class Pane
        {
            /// <summary>
            /// Each announced list is copied with ToList, so a later change to the list the
            /// mediator passed in cannot alter a recorded entry.
            /// </summary>
            public readonly List<IList<Item>> Selections = new List<IList<Item>>();
            public readonly List<IList<Item>> Edits = new List<IList<Item>>();
            /// <summary>
            /// The handler reads Veto at the moment of each change, so a test can switch it between
            /// calls.
            /// </summary>
            public bool Veto;

            public void Attach(Mediator scope)
            {
                // The handlers are the pane's own instance methods, so the pane is their target
                // object when RemoveAllHandlersFor(pane) looks for them.
                scope.For<Item>().Selection.Changed.After += OnSelectionChanged;
                scope.For<Item>().Selection.Changed.Before += OnSelectionChanging;
                scope.For<Item>().Edit.After += OnEdited;
            }

            private void OnSelectionChanged(IList<Item> items) => Selections.Add(items.ToList());
            private void OnSelectionChanging(IList<Item> items, OperationInfo info) => info.Cancel = Veto;
            private void OnEdited(IList<Item> items) => Edits.Add(items.ToList());
        }

        [Fact]
        public void A_selection_reaches_the_other_panes_not_its_sender_and_a_veto_keeps_the_old_one()
        {
            var scope = new Mediator("Rooms");
            var list = new Pane();
            var tree = new Pane();
            list.Attach(scope);
            tree.Attach(scope);
            var first = new Item();
            var second = new Item();

            // The second argument names the sender: list hears nothing, and only tree records the
            // new selection.
            scope.For<Item>().Selection.Set(first, list);

            // For<Item> hands back the same context on every call until the mediator is cleared.
            Assert.Same(scope.For<Item>(), scope.For<Item>());
            Assert.Empty(list.Selections);
            Assert.Equal(new[] { first }, tree.Selections.Single());

            tree.Veto = true;
            // Tree's Before handler cancels the change, so the selection stays on first and no
            // After event fires; tree still holds one record.
            scope.For<Item>().Selection.Set(second, list);
            Assert.Equal(new[] { first }, scope.For<Item>().Selection.Get());
            Assert.Single(tree.Selections);

            tree.Veto = false;
            // Setting null empties the selection, and tree receives an empty list as its second
            // record.
            scope.For<Item>().Selection.Set((Item)null, list);
            Assert.False(scope.For<Item>().Selection.Any());
            Assert.Empty(tree.Selections.Last());
            // Clearing what is already empty announces nothing.
            Assert.True(scope.For<Item>().Selection.Clear());
            Assert.Equal(2, tree.Selections.Count);
            // Keeps the sending pane reachable until the end, so handlers held weakly for it stay
            // alive during the test.
            GC.KeepAlive(list);
        }

        [Fact]
        public void Edits_are_announced_only_when_they_succeed_and_a_closed_pane_hears_nothing_more()
        {
            var scope = new Mediator("Rooms");
            var pane = new Pane();
            pane.Attach(scope);
            var items = new[] { new Item(), new Item() };

            // Execute runs the delegate for each item. The first call succeeds for both items,
            // returns true and announces them. The second fails on items[1], returns false and
            // announces nothing, so only one edit is recorded.
            Assert.True(scope.For<Item>().Edit.Execute(items, item => true));
            Assert.False(scope.For<Item>().Edit.Execute(items, item => item != items[1]));
            Assert.Equal(items, pane.Edits.Single());

            // After removal neither the edit nor the selection set without a sender reaches the
            // pane.
            scope.RemoveAllHandlersFor(pane);
            scope.For<Item>().Edit.Execute(items, item => true);
            scope.For<Item>().Selection.Set(items[0]);
            Assert.Single(pane.Edits);
            Assert.Empty(pane.Selections);

            // Clearing the mediator (a new project) starts every type afresh.
            var before = scope.For<Item>();
            // Clear drops every context, so the next For<Item> makes a new one with an empty
            // selection.
            scope.Clear();
            Assert.NotSame(before, scope.For<Item>());
            Assert.False(scope.For<Item>().Selection.Any());
        }
    }
}
