/*
 * Implements the main window. It restores its stored size once the native window exists and saves
 * the size when closing. It also wires the system caption commands (close, maximize, minimize,
 * restore) to WPF's SystemCommands helpers, with enable rules based on the window state and resize
 * mode.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.Dialogs;
using Frontend.WPF.View;
using Frontend.WPF.Windows;
using MahApps.Metro.Controls;

namespace Galtenix.Client.Shell
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : MetroWindow, IShellView
    {
        public ShellView()
        {
            this.InitializeComponent();
            // Each binding pairs a system command with a handler on this window; maximize,
            // minimize and restore also get a can-execute rule.
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseWindow));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, OnMaximizeWindow, OnCanMaximizeWindow));
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeWindow, OnCanMinimizeWindow));
            CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, OnRestoreWindow, OnCanRestoreWindow));
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // OnSourceInitialized runs after the native window handle is created and before the
            // window is first shown, so the stored size is applied before the first display.
            RegistrySizePersister.SetSize(this);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // This runs after base.OnClosing has raised Closing, and the size is saved whether or
            // not a handler cancelled the close.
            RegistrySizePersister.SaveSize(this);
        }
        
        private void OnCloseWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.CloseWindow(this);
        }

        private void OnCanMinimizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Minimize is disabled only when ResizeMode is NoResize.
            e.CanExecute = ResizeMode != ResizeMode.NoResize;
        }

        private void OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }

        private void OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }

        private void OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }

        private void OnCanRestoreWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            // Restore and maximize are mutually exclusive: restore is enabled only from Maximized,
            // and maximize from any other state.
            e.CanExecute = WindowState == WindowState.Maximized;
        }

        private void OnCanMaximizeWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindowState != WindowState.Maximized;
        }
    }
}
