/*
 * Contract for showing dialogs and message boxes on behalf of view models. Views are registered
 * and unregistered as FrameworkElements. A dialog is shown by window type with owner and dialog
 * view models, as a window instance, or as a Win32 common dialog, and each call returns a nullable
 * bool.
 */
using System;
using System.Windows;
using Microsoft.Win32;

namespace Torvoza.MVVM {
	public interface IDialogService {
		void Register(FrameworkElement view);
		void Unregister(FrameworkElement view);
		Nullable<bool> ShowDialog<T>(ViewModelBase ownerViewModel, ViewModelBase viewModel) where T : Window;
		Nullable<bool> ShowDialog(Window dialog);
		Nullable<bool> ShowDialog(CommonDialog dialog);

		MessageBoxResult ShowMessageBox(ViewModelBase ownerViewModel, string messageBoxText, string caption, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Asterisk);
	}
}
