/*
 * Holds one tree node's model and resolves most of its displayed state through a list of
 * decorators attached with Decorate. The most recently added decorator that gives a non-null
 * answer wins. Selection, expansion and visibility keep their own backing fields. Changing
 * selection or expansion raises Activated, which lazy decorators listen to. Expansion also depends
 * on descendants, gathered by walking Children recursively, and drag and drop is handed to a
 * drag-and-drop decorator when one is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.TreeView
{
    public class BaseTreeItemViewModel<T> : ViewModelBase<IView>, ITreeItemViewModel<T>
    {
        /// <summary>
        /// Order matters: later entries override earlier ones in GetValueFromDecorators.
        /// </summary>
        private readonly IList<TreeViewDecorator<T>> decorators;

        private bool isSelected;

        private bool isExpanded;

        private bool isVisible;

        public BaseTreeItemViewModel(T model, IView view, bool isExpanded = false) : base(view)
        {
            Activated = new WeakEvent();
            decorators = new List<TreeViewDecorator<T>>();
            Model = model;
            IsVisible = true;
            // Sets the field directly, so no Activated event or Refresh runs during construction.
            this.isExpanded = isExpanded;
        }
        public T Model { get; }

        public object Item => Model;

        public WeakEvent Activated { get; set; }

        public virtual string Label => GetValueFromDecorators(string.Empty, x => x.Label);

        /// <summary>
        /// The -1 default marks an unknown count; only an exact 0 lets Children skip the
        /// decorators.
        /// </summary>
        public virtual int ChildrenCount => GetValueFromDecorators(-1, x => x.ChildrenCount) ?? -1;

        /// <summary>
        /// When the count is 0, or no decorator supplies children, a fresh empty collection is
        /// built on every read.
        /// </summary>
        public virtual System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> Children =>
            ChildrenCount != 0
                ? GetValueFromDecorators(new System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel>(),
                    x => x.Children)
                : new System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel>();

        public ITreeItemViewModel Parent { get; set; }

        public bool IsSelected
        {
            // A decorator's non-null answer overrides the stored field.
            get => GetValueFromDecorators(isSelected, x => x.IsSelected) ?? false;
            set
            {
                // IsExpanded is notified too because its getter depends on descendants' selection;
                // Activated lets lazy decorators react.
                isSelected = value;
                Notify(() => IsSelected);
                Notify(() => IsExpanded);
                Activated.Fire();
            }
        }

        public virtual string Foreground
        {
            get
            {
                // A selected node keeps dark text even when highlighted, while Background still
                // turns GoldenRod.
                if (IsSelected)
                {
                    return "Black";
                }

                var isHighlighted = GetValueFromDecorators(false, x => x.IsHighlighted) ?? false;

                return isHighlighted ? "White" : "Black";
            }
        }

        public virtual string Background
        {
            get
            {
                var isHighlighted = GetValueFromDecorators(false, x => x.IsHighlighted) ?? false;

                return isHighlighted ? "GoldenRod" : "Transparent";
            }
        }

        /// <summary>
        /// Every descendant in depth-first pre-order; each read rebuilds it by walking Children
        /// again.
        /// </summary>
        private IEnumerable<ITreeItemViewModel> AllChildren => Children.SelectMany(x => GetAllItems(x));

        public virtual bool IsExpanded
        {
            get
            {
                var expanded = isExpanded;

                // A collapsed node still reports expanded when any descendant is selected, so that
                // selection stays in view.
                if (!expanded)
                {
                    if (AllChildren.Any(x => x.IsSelected))
                    {
                        expanded = true;
                    }
                }

                return expanded;
            }
            set
            {
                // Collapsing over a selected descendant moves selection to this node, e.g.
                // collapsing a parent whose grandchild is selected selects the parent.
                if (AllChildren.Any(x => x.IsSelected) && !value)
                {
                    IsSelected = true;
                }

                isExpanded = value;
                // Activated fires before Refresh so a lazy decorator can drop its placeholder
                // before Children is read again.
                Activated.Fire();
                Refresh();
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                // Hiding always applies; showing goes through CanBeMadeVisible when it is set, and
                // a false answer leaves the current value unchanged.
                if (CanBeMadeVisible == null || value == false)
                {
                    isVisible = value;
                }
                else
                {
                    if (CanBeMadeVisible())
                    {
                        isVisible = true;
                    }
                }

                // Raised even when a request to show was refused.
                Notify("IsVisible");
            }
        }

        public Func<bool> CanBeMadeVisible { get; set; }

        public bool CanDrag
        {
            get
            {
                // Matches the exact runtime type, so a subclass of the drag-and-drop decorator is
                // not found; without one, dragging is refused.
                var dragAndDropManager = decorators.FirstOrDefault(x => x.GetType() == typeof(DragAndDropTreeViewDecorator<T>)) as DragAndDropTreeViewDecorator<T>;

                if (dragAndDropManager == null)
                {
                    return false;
                }

                return dragAndDropManager.DragAndDropManager.CanDrag(Item);
            }
        }

        public object DragSource => Model.GetType();

        public bool CanDrop(object dragSource)
        {
            var dragAndDropManager = decorators.FirstOrDefault(x => x.GetType() == typeof(DragAndDropTreeViewDecorator<T>)) as DragAndDropTreeViewDecorator<T>;

            if (dragAndDropManager == null)
            {
                return false;
            }

            return dragAndDropManager.DragAndDropManager.CanDrop(dragSource, Item);
        }

        /// <summary>
        /// Does nothing when no drag-and-drop decorator is attached.
        /// </summary>
        public void Drop(object dragSource)
        {
            (decorators.FirstOrDefault(x => x.GetType() == typeof(DragAndDropTreeViewDecorator<T>)) as DragAndDropTreeViewDecorator<T>)?.DragAndDropManager.Drop(dragSource, Item);
        }

        public void ClearDecorators()
        {
            decorators.Clear();
        }

        /// <summary>
        /// Returns this so decorations can be chained; adding equal decorators twice keeps both.
        /// </summary>
        public ITreeItemViewModel<T> Decorate(TreeViewDecorator<T> decorator)
        {
            decorators.Add(decorator);
            return this;
        }

        /// <summary>
        /// Returns source followed by its descendants in pre-order; each recursive call builds its
        /// own list, which is appended to the caller's.
        /// </summary>
        private IEnumerable<ITreeItemViewModel> GetAllItems(ITreeItemViewModel source, List<ITreeItemViewModel> result = null)
        {
            if (result == null)
            {
                result = new List<ITreeItemViewModel>();
            }

            result.Add(source);

            foreach (var child in source.Children)
            {
                result.AddRange(GetAllItems(child));
            }

            return result;
        }

        /// <summary>
        /// Walks a reversed view of the list (IList has no Reverse member, so the LINQ one is used
        /// and the stored order is kept) and returns the first non-null answer, else defaultValue.
        /// Example: with [A giving "x", B giving null] for Label, B is asked first, answers null,
        /// then A gives "x".
        /// </summary>
        private TValue GetValueFromDecorators<TValue>(TValue defaultValue, Func<TreeViewDecorator<T>, TValue> lambda)
        {
            var value = defaultValue;

            foreach (var decorator in decorators.Reverse())
            {
                var result = lambda(decorator);
                if (result != null)
                {
                    value = result;

                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// False unless some decorator gives a non-null match result.
        /// </summary>
        public bool Matches(object obj) => GetValueFromDecorators(false, x => x.Matches(obj)) ?? false;

        /// <summary>
        /// Makes bindings re-read every property that comes from decorators or descendants.
        /// </summary>
        public virtual void Refresh()
        {
            Notify(() => IsSelected);
            Notify(() => IsExpanded);
            Notify(() => Background);
            Notify(() => Foreground);
            Notify(() => Label);
            Notify(() => Children);
        }

        public void Remove(object obj)
        {
        }
    }
}
