/*
 * Tracks which framework elements act as views, so a view model can be mapped to the window that
 * should own its dialogs and message boxes. Register records a loaded view at once, or waits for
 * the view's Loaded event if it is not loaded yet. Recording a view also hooks the Closed event of
 * the window that contains it, and when that window closes, every view inside it is unregistered.
 * ShowDialog and ShowMessageBox find the owner by matching a registered view's DataContext against
 * the given view model. They fall back to the application's main window when no view matches or
 * the matching view has no window.
 */
namespace Frontend.WPF.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Frontend.WPF.ViewModel;
    using Frontend.Infrastructure;

    public class DialogService : DialogServiceBase
    {
        /// <summary>
        /// Registered views, held in a set so the duplicate check in Register is a plain lookup.
        /// Entries leave only through Unregister, either called directly or from OwnerClosed.
        /// </summary>
        private readonly HashSet<FrameworkElement> views;

        public DialogService()
        {
            this.views = new HashSet<FrameworkElement>();
        }

        public override void Register(FrameworkElement view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (this.views.Contains(view))
            {
                throw new ArgumentException("View is already registered");
            }

            // A view that is not loaded may not sit in a window yet, so AddRegistration, which
            // throws when there is no containing window, is deferred to the Loaded handler.
            if (view.IsLoaded)
            {
                this.AddRegistration(view);
            }
            else
            {
                view.Loaded += this.View_Loaded;
            }
        }

        public override void Unregister(FrameworkElement view)
        {
            // Unregistering an unknown view throws instead of being ignored; OwnerClosed passes
            // only views taken from the set, so it cannot reach this throw.
            if (!this.views.Contains(view))
            {
                throw new ArgumentException("View has not been registered");
            }

            this.views.Remove(view);
        }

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

            // T needs a public parameterless constructor for Activator to build it; Owner is
            // assigned here, so DialogHelper is called with false.
            var win = Activator.CreateInstance<T>();
            win.Owner = this.FindOwnerWindow(ownerViewModel);
            return DialogHelper.ShowDialog(win, viewModel, false);
        }

        public override bool? ShowDialog(Window dialog)
        {
            // Without a current client, the dialog is shown with whatever Owner it already had.
            if (GaltenixClient.Current != null)
            {
                dialog.Owner = GaltenixClient.Current.MainWindow;
            }
            
            return dialog.ShowDialog();
        }

        public override MessageBoxResult ShowMessageBox(
            ViewModelBase ownerViewModel,
            string messageBoxText,
            string caption,
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.Information)
        {
            if (ownerViewModel == null)
            {
                throw new ArgumentNullException("ownerViewModel");
            }

            if (string.IsNullOrEmpty(messageBoxText))
            {
                throw new ArgumentException("Specify messageBoxText");
            }

            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentException("Specify caption");
            }

            var owner = this.FindOwnerWindow(ownerViewModel);
            return MessageBox.Show(owner, messageBoxText, caption, button, icon);
        }

        public Window FindOwnerWindow(object viewModel)
        {
            // The match uses reference equality on the view model object, and SingleOrDefault
            // throws InvalidOperationException if two registered views share the same DataContext.
            var view = this.views.SingleOrDefault(v => v.DataContext == viewModel);
            if (view == null)
            {
                return GaltenixClient.Current.MainWindow;
            }

            // A view that is itself a Window owns dialogs directly; otherwise the window hosting
            // the view is used, and a detached view falls back to the main window.
            Window owner = view as Window ?? Window.GetWindow(view);
            if (owner == null)
            {
                return GaltenixClient.Current.MainWindow;
            }

            return owner;
        }

        private void OwnerClosed(object sender, EventArgs e)
        {
            var owner = sender as Window;
            if (owner != null)
            {
                // ToArray takes a snapshot of the matches because Unregister removes items from
                // the set being enumerated.
                foreach (var view in this.views.Where(view => Window.GetWindow(view) == owner).ToArray())
                {
                    this.Unregister(view);
                }
            }
        }
        
        private void View_Loaded(object sender, EventArgs e)
        {
            var view = sender as FrameworkElement;
            if (view == null)
            {
                throw new ArgumentException("Not a valid, loaded view");
            }

            this.AddRegistration(view);
            // The handler detaches after the first Loaded event, so later Loaded events do not
            // register the view again.
            view.Loaded -= this.View_Loaded;
        }

        private void AddRegistration(FrameworkElement view)
        {
            // This resolves to the private FrameworkElement overload below, which throws instead
            // of falling back to the main window, so a view outside any window is never added to
            // the set.
            Window window = this.FindOwnerWindow(view);
            window.Closed += this.OwnerClosed;
            this.views.Add(view);
        }

        private Window FindOwnerWindow(FrameworkElement view)
        {
            var window = view as Window;
            if (window == null)
            {
                window = Window.GetWindow(view);
            }

            if (window == null)
            {
                throw new InvalidOperationException("View is not contained within a Window.");
            }

            return window;
        }
    }
}
