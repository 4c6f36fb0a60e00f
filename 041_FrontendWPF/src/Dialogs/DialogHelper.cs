/*
 * Shows windows and wrapped user controls as dialogs bound to a ViewModelBase, through obsolete
 * static methods and through the IDialogHelper instance methods that call them. Before a window is
 * shown, a view model that implements INeedExternalInitialization is initialized if it is not yet,
 * it is set as the DataContext, its RequestCloseAction is hooked to the window's Close, and OnInit
 * is called. Modal paths that go through _ShowModal also set the owner, center the window on it,
 * bind Esc to close with a false DialogResult, and by default show the dialog through FadeHelper
 * so that the owner fades behind it. Callers get the result either from the window's nullable
 * DialogResult or from the view model's DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Initialization;
using Frontend.WPF.ViewModel;

namespace Frontend.WPF.Dialogs
{
    /// <summary>
    /// Offers methods to help with dialog windows.
    /// </summary>
    public class DialogHelper : IDialogHelper
    {
        #region OBSOLETE METHODS

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool? ShowModal(Window dialogWindow, Window owner, bool fadeBackground = true)
        {
            return _ShowModal(dialogWindow, owner, fadeBackground);
        }

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool? ShowModalStatic(Window dialogWindow)
        {
            // Uses the client's main window as owner, with fading on, so GaltenixClient.Current
            // must not be null here.
            return _ShowModal(dialogWindow, GaltenixClient.Current.MainWindow, true);
        }

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool? ShowModalStatic(Window dialogWindow, ViewModelBase viewModel)
        {
            // The view model is initialized and bound before the shared modal path runs, so
            // _ShowModal can find it through DataContext, call OnInit and hook its events.
            CheckInitializeViewModel(viewModel);

            dialogWindow.DataContext = viewModel;
            HookEventsIfNecessary(dialogWindow);
            return ShowModalStatic(dialogWindow);
        }

        /// <summary>
        /// Shows any window with the given viewmodel as a fading modal dialog.
        /// </summary>
        /// <param name="win">The window.</param>
        /// <param name="viewModel">The view model.</param>
        /// <returns>True if the dialog result was accepted by Comit() or Save() on the viewmodel.</returns>
        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool StaticShowModalDialog(Window win, ViewModelBase viewModel)
        {
            // Passes setOwner as true, so the owner comes from the process; this path goes through
            // ShowDialog, which does not use FadeHelper.
            return ShowDialog(win, viewModel, true);
        }

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool ShowModalDialog(Window win, ViewModelBase viewModel) => StaticShowModalDialog(win, viewModel);

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner = true)
        {
            CheckInitializeViewModel(viewModel);

            win.DataContext = viewModel;
            // Hooking RequestCloseAction means a RequestClose call on the view model closes this
            // window.
            HookEventsIfNecessary(win, viewModel);

            if (setOwner)
            {
                OwnerHelper.SetOwnerFromProcess(win);
            }

            try
            {
                // OnInit runs before ShowDialog, which blocks until the window is closed.
                viewModel.OnInit();
                win.ShowDialog();
            }
            catch (Exception)
            {
                // If OnInit or the dialog throws, the window is closed first and the same
                // exception is then rethrown.
                win.Close();
                throw;
            }

            // The window's own nullable result is ignored and only the view model's DialogResult
            // decides the return value.
            return viewModel.DialogResult;
        }

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static void Show(Window win, ViewModelBase viewModel, bool setOwner = true)
        {
            CheckInitializeViewModel(viewModel);

            win.DataContext = viewModel;
            HookEventsIfNecessary(win, viewModel);

            if (setOwner)
            {
                OwnerHelper.SetOwnerFromProcess(win);
            }

            // Show returns at once without waiting for the window, and no result is read.
            win.Show();
        }

        [Obsolete("Don't use the static methods - they can't be mocked.")]
        public static bool? ShowDialog(Window dialog)
        {
            HookEventsIfNecessary(dialog);

            // Without a current client, the dialog is shown with no owner.
            if (GaltenixClient.Current != null)
            {
                dialog.Owner = GaltenixClient.Current.MainWindow;
            }

            return dialog.ShowDialog();
        }

        #endregion

        #region IDialogHelper Members

        /// <summary>
        /// Wraps the control in a plain DialogWindow and shows it modally with fading; a width or
        /// height of 0 means that dimension follows the content.
        /// </summary>
        public bool ShowModal(UserControl userControl,
            ViewModelBase viewModel,
            string windowTitle,
            int defaultWidth = 0,
            int defaultHeight = 0)
        {
            var window = WrapInDialogWindow(userControl, windowTitle, defaultWidth, defaultHeight,
                UseOkCancelDialog.No);

            // Monkey-patching due to lack of dependency injection
            AddInputBindingToCloseOnEscIfPossible(window);

            var result = ShowModalStatic(window, viewModel);
            // Returns true when the window returned true or the view model's DialogResult is true,
            // so a view model that sets DialogResult true and then closes itself yields true
            // whatever ShowDialog returned; Esc sets DialogResult to false.
            return (result.HasValue && result.Value) || viewModel.DialogResult;
        }

        public bool ShowModalWithOkCancelButtons(UserControl userControl,
            ViewModelBase viewModel,
            string windowTitle,
            int defaultWidth = 0,
            int defaultHeight = 0)
        {
            // Wraps the control in an OKCancelDialog, and the result is combined the same way as
            // in ShowModal.
            var window = WrapInDialogWindow(userControl, windowTitle, defaultWidth, defaultHeight,
                UseOkCancelDialog.Yes);
            var result = ShowModalStatic(window, viewModel);
            return (result.HasValue && result.Value) || viewModel.DialogResult;
        }

        public bool ShowModalDialogWithoutFadeBackground(Window win, ViewModelBase viewModel)
        {
            // Goes through ShowDialog, which never calls FadeHelper, and takes the owner from the
            // process.
            return StaticShowModalDialog(win, viewModel);
        }

        public bool ShowModal(Window window)
        {
            // A null window result becomes false.
            return _ShowModal(window, GaltenixClient.Current.MainWindow, true).GetValueOrDefault();
        }

        public bool ShowModal(Window window, ViewModelBase viewModel)
        {
            // Unlike the UserControl overloads, the result here comes only from the window, not
            // from the view model's DialogResult.
            CheckInitializeViewModel(viewModel);

            window.DataContext = viewModel;
            return ShowModal(window);
        }

        #endregion

        /// <summary>
        /// Shared modal path: resolves the owner, prepares the window in a fixed order, and then
        /// shows it with or without fading.
        /// </summary>
        private static bool? _ShowModal(Window dialogWindow, Window owner, bool fadeBackground)
        {
            ThrowIfDialogViewIsNull(dialogWindow);

            Window previousOwner = null;

            // Determine the current (desired) owner
            // which is a) a dialog window itself, or b) a window that calls this method
            if (dialogWindow == owner)
            {
                // It's a dialog window -> attach the window to galtenix / OVM main window
                OwnerHelper.SetOwnerFromProcess(dialogWindow);
            }
            else
            {
                // It's a window that calls this method e.g. because it can't do anything until the application closes the window
                // Thus, the window that calls this method will be attached to the dialog window as owner
                dialogWindow.Owner = owner;
                previousOwner = owner;
            }

            // Centering with CenterOwner relies on the owner set just above, and OnInit runs
            // before the events are hooked and the window is shown.
            AddInputBindingToCloseOnEscIfPossible(dialogWindow);
            SetDialogStartupLocation(dialogWindow);
            InitViewModelIfPossible(dialogWindow);
            HookEventsIfNecessary(dialogWindow);

            if (!fadeBackground)
            {
                // Without fading, the nullable result comes straight from ShowDialog.
                return dialogWindow.ShowDialog();
            }

            // Note: previousOwner = null -> dialogWindow will be fading behind *MAIN* window
            // Note: previousOwner != null -> dialogWindow will be fading behind *PREVIOUS OWNER* window
            var result = FadeHelper.Show(() => dialogWindow.ShowDialog(), dialogWindow, previousOwner);
            return result;
        }

        private static void AddInputBindingToCloseOnEscIfPossible(Window window)
        {
            // The command reads the DataContext only when Esc is pressed, so it sees whatever view
            // model is bound at that moment and sets its DialogResult to false before closing.
            var closeCommand = new DelegateCommand(args =>
            {
                if (window.DataContext is ViewModelBase viewModel)
                {
                    viewModel.DialogResult = false;
                }

                window.Close();
            });

            window.InputBindings.Add(new InputBinding(closeCommand, new KeyGesture(System.Windows.Input.Key.Escape)));
        }

        private static DialogWindow WrapInDialogWindow(UserControl userControl,
            string windowTitle,
            int defaultWidth,
            int defaultHeight,
            UseOkCancelDialog useOkCancelDialog)
        {
            // Should only be used for modal dialogs, because we don't want anyone can *change* the viewmodel.
            DialogWindow window;
            if (useOkCancelDialog == UseOkCancelDialog.Yes)
            {
                var view = userControl;
                window = new OKCancelDialog(view);
            }
            else
            {
                window = new DialogWindow { Content = userControl };
            }

            window.Title = windowTitle;
            // For example, a width of 400 and a height of 0 selects SizeToContent.Height, so the
            // height follows the content.
            window.SizeToContent = DetermineDialogSizingRules(defaultWidth, defaultHeight);
            window.Width = defaultWidth;
            window.Height = defaultHeight;
            // A control with no Background gives the window a WhiteSmoke background.
            window.Background = userControl.Background ?? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.WhiteSmoke);

            return window;
        }

        private static void HookEventsIfNecessary(Window win, ViewModelBase viewModel)
        {
            // The action is called inside of RequestClose()
            viewModel.RequestCloseAction += win.Close;
        }

        /// <summary>
        /// Only a ViewModelBase DataContext is hooked; any other DataContext, or none, is ignored.
        /// </summary>
        private static void HookEventsIfNecessary(Window win)
        {
            if (win.DataContext is ViewModelBase vm)
            {
                HookEventsIfNecessary(win, vm);
            }
        }

        /// <summary>
        /// A window whose DataContext is not a ViewModelBase skips OnInit.
        /// </summary>
        private static void InitViewModelIfPossible(Window dialogWindow)
        {
            (dialogWindow.DataContext as ViewModelBase)?.OnInit();
        }

        private static void SetDialogStartupLocation(Window dialogWindow)
        {
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private static void ThrowIfDialogViewIsNull(Window dialogWindow)
        {
            if (dialogWindow == null)
            {
                throw new ArgumentNullException(nameof(dialogWindow));
            }
        }

        /// <summary>
        /// Both values 0 means WidthAndHeight, and both positive means Manual; a negative value
        /// matches none of the size-to-content branches, so for example -1 with 0 yields Manual.
        /// </summary>
        private static SizeToContent DetermineDialogSizingRules(int defaultWidth, int defaultHeight)
        {
            if (defaultWidth == 0 && defaultHeight == 0)
            {
                return SizeToContent.WidthAndHeight;
            }

            if (defaultWidth == 0 && defaultHeight > 0)
            {
                return SizeToContent.Width;
            }

            if (defaultWidth > 0 && defaultHeight == 0)
            {
                return SizeToContent.Height;
            }

            return SizeToContent.Manual;
        }

        /// <summary>
        /// View models that do not implement INeedExternalInitialization, or that report they are
        /// already initialized, are left unchanged.
        /// </summary>
        private static void CheckInitializeViewModel(ViewModelBase vm)
        {
            if (vm is INeedExternalInitialization extVm && !extVm.IsInitialized)
            {
                extVm.Initialize();
            }
        }
    }
}
