/*
 * Code-behind of the selection panel. Its button clicks become weak events, which
 * SelectionViewModel subscribes to in its constructor to change the selection. The IView members
 * are implemented explicitly and forward DataContext and Dispatcher to the UserControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.Search
{
    public partial class SelectionView : UserControl, IView
    {
        public WeakEvent AddAll = new WeakEvent();
        public WeakEvent Add = new WeakEvent();
        public WeakEvent RemoveAll = new WeakEvent();
        public WeakEvent Remove = new WeakEvent();

        public SelectionView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher => base.Dispatcher;

        /// <summary>
        /// Each click handler fires one event: OnClick1 fires Add, OnClick2 fires Remove and
        /// OnClick3 fires RemoveAll.
        /// </summary>
        private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
        {
            Add.Fire();
        }

        private void ButtonBase_OnClick2(object sender, RoutedEventArgs e)
        {
            Remove.Fire();
        }

        private void ButtonBase_OnClick3(object sender, RoutedEventArgs e)
        {
            RemoveAll.Fire();
        }
}
}
