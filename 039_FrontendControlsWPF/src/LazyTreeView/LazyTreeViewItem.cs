/*
 * Models one node of a tree whose children are built only on demand. A supplied factory creates
 * them the first time the node is expanded or Populate is called, and until then the child and
 * leaf counts come from supplied counting functions. Children created by Populate are subscribed
 * for SelectionChanged and DoubleClicked and re-raise them with the original sender, so a listener
 * on a root node hears about populated descendants. Decorators attached through Decorate supply
 * drag-and-drop behaviour. Unload detaches those handlers and clears the decorators down the
 * populated subtree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Frontend.Controls.WPF.LazyTreeView
{
    [DebuggerDisplay("Id: {Id} - Title: {Title}")]
    public class LazyTreeViewItem : PropertyChangedImpl, ILazyTreeViewItem, IDroppableItem, IDroppable
    {
        /// <summary>
        /// Called only by Populate, and isPopulated never resets, so the factory runs at most once
        /// per node.
        /// </summary>
        private readonly Func<ILazyTreeViewItem, IEnumerable<ILazyTreeViewItem>> createChildrenFunc;
        /// <summary>
        /// Read on every ChildrenCount access until the node is populated; the result is not
        /// cached.
        /// </summary>
        private readonly Func<int> prePopulateChildrenCount;
        private readonly Func<int> prePopulateLeafCount;
        private readonly string name;
        private readonly ObservableCollection<ILazyTreeViewItem> internalChildren;
        private readonly IList<ILazyTreeViewDecorator> decorators;
        private bool isExpanded;
        private bool isPopulated;
        private bool isSelected;
        private bool isHighlighted;
        /// <summary>
        /// Holds the last leaf count read before population; after population LeafCount returns
        /// this frozen value, or 0 if it was never read.
        /// </summary>
        private int leafCount;
        private bool showCountInTitle;
        private bool isVisible;

        private LazyTreeViewItem(DbParametricItem item, Func<ILazyTreeViewItem, IEnumerable<ILazyTreeViewItem>> createChildrenFunc,
            Func<int> prePopulateChildrenCount, Func<int> prePopulateLeafCount, ILazyTreeViewItem parent, string name)
        {
            Item = item;

            Parent = parent;

            this.createChildrenFunc = createChildrenFunc;
            this.prePopulateChildrenCount = prePopulateChildrenCount;
            // A missing leaf counter becomes one returning 0, which makes CreateTitle fall back to
            // the child count.
            this.prePopulateLeafCount = prePopulateLeafCount ?? (() => 0);
            this.name = name;

            internalChildren = new ObservableCollection<ILazyTreeViewItem>();
            // Outside code sees a read-only view that still raises change events, while only
            // Populate adds to the backing list.
            Children = new ReadOnlyObservableCollection<ILazyTreeViewItem>(internalChildren);

            decorators = new List<ILazyTreeViewDecorator>();

            FontWeight = FontWeights.Normal;

            ShowCountInTitle = false;

            isVisible = true;
            // With CanBeInvisible false, the IsVisible setter forces the node visible; the factory
            // methods override this afterwards.
            CanBeInvisible = false;
        }

        public event EventHandler SelectionChanged;
        public event EventHandler DoubleClicked;

        public DbParametricItem Item { get; }
        public ILazyTreeViewItem Parent { get; }

        public FontWeight FontWeight { get; set; }
        public string Id => Item.GetObjectId().ToString();
        public string Title => CreateTitle();

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                // Hiding is honoured only when CanBeInvisible is true; any other assignment, false
                // included, makes the item visible. Notify fires even if nothing changed.
                if (!value && CanBeInvisible)
                {
                    isVisible = false;
                }
                else
                {
                    isVisible = true;
                }

                Notify(nameof(IsVisible));
            }
        }
        public bool CanBeInvisible { get; set; }

        public bool ShowCountInTitle
        {
            get { return showCountInTitle; }
            set
            {
                showCountInTitle = value;
                // Title is computed, so toggling the count display announces a Title change.
                Notify(() => Title);
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                // Expanding triggers Populate, which does nothing after its first run. Collapsing
                // keeps the loaded children.
                if (value)
                {
                    Populate();
                }

                Notify(nameof(IsExpanded));
            }
        }

        public bool IsHighlighted
        {
            get { return isHighlighted; }
            set
            {
                isHighlighted = value;
                Notify(nameof(IsHighlighted));
            }
        }
        public ReadOnlyObservableCollection<ILazyTreeViewItem> Children { get; }

        /// <summary>
        /// Example: before population the counter returns 7, so LeafCount is 7 and 7 is cached.
        /// After Populate, a later counter value of 9 is ignored and 7 is returned.
        /// </summary>
        public int LeafCount => isPopulated ? leafCount : leafCount = prePopulateLeafCount();

        /// <summary>
        /// Switches from the supplied count to the real number of loaded children once Populate has
        /// run.
        /// </summary>
        public int ChildrenCount => !isPopulated ? prePopulateChildrenCount() : Children.Count;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Re-assigning the same value is ignored. Only selecting, not deselecting, raises
                // SelectionChanged, with this item as sender.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;

                if (value)
                {
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                }

                Notify(nameof(IsSelected));
            }
        }

        public static ILazyTreeViewItem CreateTreeViewItem(DbParametricItem item, Func<ILazyTreeViewItem, IEnumerable<ILazyTreeViewItem>> createChildrenFunc,
            Func<int> prePopulateChildrenCount, Func<int> prePopulateLeafCount, ILazyTreeViewItem parent, bool canBeInvisible, string name)
        {
            return new LazyTreeViewItem(item, createChildrenFunc, prePopulateChildrenCount, prePopulateLeafCount, parent, name)
            {
                CanBeInvisible = canBeInvisible
            };
        }

        public static ILazyTreeViewItem CreateLeafItem(DbParametricItem item, ILazyTreeViewItem parent, string name)
        {
            // A leaf has an empty child factory and zero counts, and it is allowed to hide.
            return new LazyTreeViewItem(item, vm => Enumerable.Empty<ILazyTreeViewItem>(), () => 0, () => 0, parent, name)
            {
                CanBeInvisible = true
            };
        }

        public void Populate()
        {
            if (isPopulated)
            {
                return;
            }

            foreach (var child in createChildrenFunc(this))
            {
                // Handlers are attached before the child is added, so its events reach this node's
                // listeners as soon as it appears in Children.
                child.SelectionChanged += OnChildSelected;
                child.DoubleClicked += ChildOnDoubleClicked;
                internalChildren.Add(child);
            }
            isPopulated = true;
            // ChildrenCount now reads Children.Count, so bindings are told to re-read it.
            Notify(() => ChildrenCount);
        }

        public void FireDoubleClickedEvent()
        {
            // The expansion toggle runs first, so a first double-click populates the node before
            // DoubleClicked is raised.
            IsExpanded = !IsExpanded;
            DoubleClicked?.Invoke(this, EventArgs.Empty);
        }

        public ILazyTreeViewItem Decorate(ILazyTreeViewDecorator decorator)
        {
            decorators.Add(decorator);
            return this;
        }

        public bool IsParentOf(ILazyTreeViewItem item)
        {
            // The search runs over Children, so nodes in subtrees that were never populated cannot
            // be found.
            return Children
                .Map(c => true, c => c.Children)
                .Contains(item);

        }

        public void Unload()
        {
            // Children stay in the collection and isPopulated stays true, so the node will not
            // repopulate and its children's events are no longer forwarded.
            foreach (var child in Children)
            {
                child.SelectionChanged -= OnChildSelected;
                child.DoubleClicked -= ChildOnDoubleClicked;
                child.Unload();
            }

            decorators.Clear();
        }

        public bool CanDrop(object dragSource)
        {
            // The exact runtime type is compared, so subclasses of the decorator are not matched.
            // The first match wins, and without one CanDrop is false.
            var manager = decorators.FirstOrDefault(x => x.GetType() == typeof(DragAndDropLazyTreeViewDecorator)) as DragAndDropLazyTreeViewDecorator;
            return manager != null && manager.DragAndDropManager.CanDrop(dragSource, Item);
        }

        public void Drop(object dragSource)
        {
            var manager = decorators.FirstOrDefault(x => x.GetType() == typeof(DragAndDropLazyTreeViewDecorator)) as DragAndDropLazyTreeViewDecorator;
            // With no drag-and-drop decorator attached, the drop does nothing.
            manager?.DragAndDropManager.Drop(dragSource, Item);
        }

        public Stack<ILazyTreeViewItem> RecursiveFindParentsItems()
        {
            var s = new Stack<ILazyTreeViewItem>();
            // This node is pushed first and the root last, so popping yields root-to-self order,
            // which SetKeyboardFocusToSelectedItem relies on.
            for (var current = (ILazyTreeViewItem)this; current != null; current = current.Parent)
                s.Push(current);
            return s;
        }

        private void OnChildSelected(object child, EventArgs args)
        {
            // The sender stays the descendant that was actually selected, not this intermediate
            // node.
            SelectionChanged?.Invoke(child, args);
        }

        private void ChildOnDoubleClicked(object sender, EventArgs e)
        {
            DoubleClicked?.Invoke(sender, e);
        }

        private string CreateTitle()
        {
            if (!ShowCountInTitle)
            {
                return name ?? "";
            }

            // Example: name "Docs" with LeafCount 0 and three children gives "Docs (3)". With
            // LeafCount 5 it gives "Docs (5)".
            return LeafCount == 0 ? $"{name} ({ChildrenCount})" : $"{name} ({LeafCount})";
        }
    }
}
