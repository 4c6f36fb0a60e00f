/*
 * Code-behind for a list control that turns the inner GridListView's selection, double-click,
 * keyboard, context-menu and sort activity into WeakEvent notifications. Selection notifications
 * pass two gates: the public AlwaysSuppressNotifyEvents switch and the private notifyEvents flag,
 * which DoNotNotify and SetSelectedItems lower while they change the selection programmatically.
 * The remaining public methods forward to the inner list: focusing or scrolling to items, opening
 * the column editor and forcing a refresh.
 */
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.View;
using Infrastructure.Notification;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Frontend.Controls.WPF.ParametricItemList
{
    public partial class ParametricItemListView : UserControl, IMultipleSelectionListView
    {
        /// <summary>
        /// Lowered only while a programmatic selection change runs; while false,
        /// ListView_OnSelectionChanged fires nothing.
        /// </summary>
        private bool notifyEvents = true;

        #region Events

        public WeakEvent<IList> SelectionChanged { get; set; } = new WeakEvent<IList>();
        public WeakEvent DoubleClick { get; set; } = new WeakEvent();
        public WeakEvent OnContextMenuIsOpening { get; set; } = new WeakEvent();
        public WeakEvent<KeyCommand> OnKeyCommand { get; set; } = new WeakEvent<KeyCommand>();
        public WeakEvent<IEnumerable<string>> FileDropped { get; set; } = new WeakEvent<IEnumerable<string>>();
        public WeakEvent<SortDescriptionCollection> SortChanged { get; set; } = new WeakEvent<SortDescriptionCollection>();

        #endregion Events

        #region Constructors

        public ParametricItemListView()
        {
            InitializeComponent();
        }

        #endregion

        private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Either gate suppresses the notification; subscribers receive the list's current
            // SelectedItems collection.
            if (!this.AlwaysSuppressNotifyEvents && this.notifyEvents == true)
                this.SelectionChanged.Fire(this.ListView.SelectedItems);
        }

        private void OnSortChanged(SortDescriptionCollection obj)
        {
            this.SortChanged.Fire(obj);
        }

        /// <summary>
        /// Sometimes we want to set the selection programatically but do not want to trigger the SelectionChange notification. 
        /// This is used to batch multiple changes into one notification or to set the selection to the same value without triggering a notification
        /// </summary>
        public bool AlwaysSuppressNotifyEvents
        {
            get;
            set;
        }

        public void FocusFirstItem()
        {
            if (this.ListView.Items.IsEmpty)
                return;

            // Layout is updated and the item scrolled into view first so its container can exist;
            // if ContainerFromItem still yields no input element, focus is left unchanged.
            this.UpdateLayout();
            this.ListView.ScrollIntoView(this.ListView.Items[0]);
            var firstItem = this.ListView.ItemContainerGenerator.ContainerFromItem(this.ListView.Items[0]) as IInputElement;
            if (firstItem != null)
                Keyboard.Focus(firstItem);
        }

        public void ScrollSelectedIntoView(object item)
        {
            this.ListView.ScrollIntoView(item);
        }

        public void DoNotNotify(Action action)
        {
            // Any SelectionChanged raised by the action is swallowed; the flag is set back to true
            // afterwards whatever its earlier value.
            this.notifyEvents = false;
            action();
            this.notifyEvents = true;
        }

        public void EditColumns()
        {
            this.ListView.EditColumnsCommand.Execute(null);
        }

        public void ForceRefresh()
        {
            this.ListView.ForceRefresh();
        }

        public void SetSelectedItems(IEnumerable<object> items)
        {
            this.notifyEvents = false;

            // Extended mode replaces the whole selection; other modes take only the first item, so
            // an empty sequence clears the selection through a null SelectedItem.
            if (this.ListView.SelectionMode == SelectionMode.Extended)
            {
                this.ListView.SelectedItems.Clear();
                this.ListView.SelectItems(items);
            }
            else
                this.ListView.SelectedItem = items.FirstOrDefault();

            this.notifyEvents = true;
        }

        private static bool IsDoubleClickingListItemItem(object sender, MouseButtonEventArgs e)
        {
            // Returns true only when the hit element sits inside a ListViewItem, so double-clicks
            // outside any row, such as on empty space, are ignored.
            var listView = sender as GridListView.GridListView;
            if (listView == null)
                return false;
            var hitTestResult = VisualTreeHelper.HitTest(listView, e.GetPosition(listView));
            var visual = hitTestResult?.VisualHit;
            // Walks up the visual tree from the hit element; a null hit, or reaching the root
            // without a ListViewItem, ends with visual null.
            while (visual != null)
            {
                if (visual is ListViewItem)
                    break;
                visual = VisualTreeHelper.GetParent(visual);
            }
            return visual != null;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsDoubleClickingListItemItem(sender, e))
                return;

            this.DoubleClick.Fire();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on key-down counts as a double-click; the same key's key-up also fires the
            // ENTER command in OnKeyUp, so one press raises both.
            if (e.Key == Key.Enter || e.Key == Key.Enter)
                this.DoubleClick.Fire();
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Fires on key release; the Ctrl shortcuts check the Ctrl state at that moment, so
            // letting go of Ctrl before the letter sends no command.
            switch (e.Key)
            {
                case Key.Delete:
                    this.OnKeyCommand.Fire(KeyCommand.DELETE);
                    break;
                case Key.Insert:
                    this.OnKeyCommand.Fire(KeyCommand.INSERT);
                    break;
                case Key.D:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        this.OnKeyCommand.Fire(KeyCommand.DUPLICATE);
                    break;
                case Key.C:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        this.OnKeyCommand.Fire(KeyCommand.COPY);
                    break;
                // Ctrl+F: the selection dialogs' lists move the focus to their search field.
                case Key.F:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        this.OnKeyCommand.Fire(KeyCommand.FIND);
                    break;
                case Key.Left:
                    this.OnKeyCommand.Fire(KeyCommand.COLLAPSE);
                    break;
                case Key.Right:
                    this.OnKeyCommand.Fire(KeyCommand.EXPAND);
                    break;
                case Key.Enter:
                    this.OnKeyCommand.Fire(KeyCommand.ENTER);
                    break;
                case Key.F5:
                    this.OnKeyCommand.Fire(KeyCommand.REFRESH);
                    break;
            }
        }

        private void OnContextMenuOpening(object sender, EventArgs e)
        {
            this.OnContextMenuIsOpening.Fire();
        }

        private void EditColumns(object sender, RoutedEventArgs e)
        {
            EditColumns();
        }
    }
}
