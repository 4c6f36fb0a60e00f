/*
 * Describes one entry of a grid list view's context menu as a detached element. Its title, gesture
 * text, command, command parameter and child entries are stored in typed dependency properties.
 * Opening and closing notifications travel down the item tree: each item forwards them to all its
 * sub items before raising its own event. ViewModel is assigned from inside the assembly, and
 * SubItemsCollectionChanged keeps its SubMenuItems in step with SubItems when items are added or
 * the collection is reset.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

using Frontend.Controls.WPF.ContextMenu;
using Frontend.WPF.Elements;
using Frontend.WPF.Framework.Values;

namespace Frontend.Controls.WPF.GridListView
{
    public partial class ContextMenuItem : DetachedFrameworkElement
    {
        public static readonly DependencyProperty<ContextMenuItem, string> TitleProperty =
            DependencyProperty<ContextMenuItem, string>.Register(c => c.Title);

        public static readonly DependencyProperty<ContextMenuItem, string> InputGestureTextProperty =
            DependencyProperty<ContextMenuItem, string>.Register(c => c.InputGestureText);
        
        public static readonly DependencyProperty<ContextMenuItem, ICommand> CommandProperty =
            DependencyProperty<ContextMenuItem, ICommand>.Register(c => c.Command);

        public static readonly DependencyProperty<ContextMenuItem, object> CommandParameterProperty =
            DependencyProperty<ContextMenuItem, object>.Register(c => c.CommandParameter);

        public static readonly DependencyProperty<ContextMenuItem, ObservableCollection<ContextMenuItem>> SubItemsProperty =
            DependencyProperty<ContextMenuItem, ObservableCollection<ContextMenuItem>>.Register(c => c.SubItems);

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event ContextMenuEventHandler ContextMenuOpening = (s, e) => { };
        public event ContextMenuEventHandler ContextMenuClosing = (s, e) => { };
        public ContextMenuItem()
        {
            // Each item gets its own empty collection, so the opening and closing methods can
            // iterate SubItems right away.
            SubItems = new ObservableCollection<ContextMenuItem>();
        }

        public string InputGestureText
        {
            get => InputGestureTextProperty.GetValue(this);
            set => InputGestureTextProperty.SetValue(this, value);
        }
        public string Title
        {
            get => TitleProperty.GetValue(this);
            set => TitleProperty.SetValue(this, value);
        }

        public ICommand Command
        {
            get => CommandProperty.GetValue(this);
            set => CommandProperty.SetValue(this, value);
        }

        public object CommandParameter
        {
            get => CommandParameterProperty.GetValue(this);
            set => CommandParameterProperty.SetValue(this, value);
        }

        public ObservableCollection<ContextMenuItem> SubItems
        {
            get => SubItemsProperty.GetValue(this);
            set => SubItemsProperty.SetValue(this, value);
        }

        /// <summary>
        /// Only code in this assembly can set this. SubItemsCollectionChanged writes into its
        /// SubMenuItems, so it must be assigned before that handler runs.
        /// </summary>
        public ContextMenuItemViewModel ViewModel { get; internal set; }


        protected internal virtual void OnContextMenuOpening(object sender, ContextMenuEventArgs args)
        {
            foreach (var subItem in SubItems)
            {
                subItem.OnContextMenuOpening(sender, args);
            }

            // Sub items are notified first. By the time this item's own handlers run, every
            // descendant has already had its handlers called.
            ContextMenuOpening(sender, args);
        }

        protected internal virtual void OnContextMenuClosing(object sender, ContextMenuEventArgs args)
        {
            foreach (var subItem in SubItems)
            {
                subItem.OnContextMenuClosing(sender, args);
            }

            ContextMenuClosing(sender, args);
        }

        /// <summary>
        /// The grid is passed in so each added item's view model is built for that grid before it
        /// is appended to ViewModel.SubMenuItems.
        /// </summary>
        private void SubItemsCollectionChanged(GridListView gridListView, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (ContextMenuItem item in e.NewItems)
                    {
                        var subItem = item.CreateContextItemViewModelFromContextMenuItem(gridListView);

                        ViewModel.SubMenuItems.Add(subItem);
                    }

                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A reset empties the view model's list to match the emptied SubItems
                    // collection.
                    ViewModel.SubMenuItems.Clear();
                    break;
            }
        }
    }
}
