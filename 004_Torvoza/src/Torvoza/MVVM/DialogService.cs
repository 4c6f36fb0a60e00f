using Torvoza.Wpf;
using Torvoza.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Torvoza.MVVM
{
    /// <summary>
    /// Links each registered view to the window that holds it, so view models can own dialogs and
    /// message boxes. Registrations are dropped when that window closes.
    /// </summary>
    public class DialogService : DialogServiceBase
    {

        /// <summary>
        /// Views are compared by reference. The set must never hold the same view twice.
        /// </summary>
        HashSet<FrameworkElement> views;

        public DialogService()
        {
            views = new HashSet<FrameworkElement>();
        }

        /// <summary>
        /// Register a view with the DialogService for binding view models to views.
        /// </summary>
        /// <param name="view">The view to register.</param>
        public override void Register(FrameworkElement view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            if (views.Contains(view))
            {
                throw new ArgumentException("View is already registered");
            }
            // A view may be a Window itself or a control hosted inside one.
            var window = view as Window;
            if (window == null)
            {
                window = Window.GetWindow(view);
            }
            // A view that is not yet placed in a window gets null from GetWindow. Register it only
            // after it is attached.
            if (window == null)
            {
                throw new InvalidOperationException("View is not contained within a Window.");
            }
            // Hooks the owner's close so that all views inside it are unregistered together.
            window.Closed += OwnerClosed;
            views.Add(view);
        }
        /// <summary>
        /// Unregister a view with the DialogService.
        /// </summary>
        /// <param name="view">The view to unregister.</param>
        public override void Unregister(FrameworkElement view)
        {

            if (!views.Contains(view))
            {
                throw new ArgumentException("View has not been registered");
            }
            views.Remove(view);
        }

        /// <summary>
        /// Opens a new dialog window of the specified type.
        /// Viewmodel is bound to the new dialog window's data context.
        /// New window will be the owned by the view bound to the specified owner viewmodel.
        /// </summary>
        /// <typeparam name="T">The window to open. Window must inherit from IDialogWindow</typeparam>
        /// <param name="ownerViewModel">The viewmodel of the window that should own the dialog.</param>
        /// <param name="viewModel">The viewmodel to bind to the new window.</param>
        public override bool? ShowDialog<T>(ViewModelBase ownerViewModel, ViewModelBase viewModel)
        {
            if (ownerViewModel == null)
            {
                throw new ArgumentNullException("ownerViewModel");
            }
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }
            var dialog = new T();
            dialog.Owner = FindOwnerWindow(ownerViewModel);
            return WpfUtil.ShowDialog(dialog, viewModel, false);
        }

        /// <summary>
        /// When no application exists the dialog is shown without an owner.
        /// </summary>
        public override bool? ShowDialog(Window dialog)
        {
            if (Application.Current != null)
            {
                dialog.Owner = Application.Current.MainWindow;
            }
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Displays a message box confirmation will be shown on the same display as the owner ViewModel's Window
        /// </summary>
        /// <param name="ownerViewModel">The viewmodel of the window that should own the messagebox.</param>
        /// <param name="messageBoxText">A string that specifies the text to display.</param>
        /// <param name="caption">A string that specifies the title bar caption to display.</param>
        /// <param name="button">A MessageBoxButton value that specifies which button or buttons to display.</param>
        /// <param name="icon">A MessageBoxImage value that specifies the icon to display.</param>
        public override MessageBoxResult ShowMessageBox(ViewModelBase ownerViewModel, string messageBoxText, string caption,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk)
        {
            if (ownerViewModel == null)
            {
                throw new ArgumentNullException("ownerViewModel");
            }
            // Null and empty strings are both rejected for the text and the caption.
            if (string.IsNullOrEmpty(messageBoxText))
            {
                throw new ArgumentException("Specify messageBoxText");
            }
            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentException("Specify caption");
            }
            // Passing the owner window puts the message box over that window.
            return MessageBox.Show(FindOwnerWindow(ownerViewModel), messageBoxText, caption, button, icon);
        }

        /// <summary>
        /// Returns the window that is mapped to the given viewmodel through the Register method.
        /// </summary>
        private Window FindOwnerWindow(object viewModel)
        {
            // The match is by reference to the DataContext, not by Equals. SingleOrDefault throws
            // if two registered views share one view model instance.
            var owner = views.SingleOrDefault(v => object.ReferenceEquals(v.DataContext, viewModel));
            if (owner == null)
            {
                throw new ArgumentException("Viewmodel is not referenced by any registered View.");
            }
            var window = owner as Window;
            if (window == null) {
                window = Window.GetWindow(owner);
            }
            if (window == null)
            {
                throw new InvalidOperationException("View is not contained within a Window.");
            }
            return window;
        }

        /// <summary>
        /// Unregisters all views contained in the closed owner window.
        /// </summary>
        /// <param name="sender">Owner window.</param>
        private void OwnerClosed(object sender, EventArgs e)
        {
            var owner = sender as Window;
            if (owner == null)
            {
                return;
            }
            // A view already removed from its window gets null from GetWindow here. It then stays
            // registered.
            var removable = views.Where(view => Window.GetWindow(view) == owner);
            // ToArray copies the matches first, because Unregister changes the set while it is
            // being enumerated.
            foreach (var view in removable.ToArray())
            {
                Unregister(view);
            }
        }
    }
}
