/*
 * Supplies default dialog behaviour and an attached IsRegisteredView property that markup can set
 * on a view to register or unregister it with the static CommonDialogService. The defaults show
 * windows, common file dialogs and message boxes without an owner. Register, Unregister and the
 * generic ShowDialog throw NotImplementedException unless a subclass such as DialogService
 * overrides them.
 */
namespace Frontend.WPF.Dialogs
{
    using System;
    using Frontend.WPF.ViewModel;
    using System.ComponentModel;
    using System.Windows;
    using Microsoft.Win32;
    using Frontend.Infrastructure;

    public class DialogServiceBase : IDialogService
    {
        /// <summary>
        /// The owner type registered here is DialogService, not this base class; the change
        /// callback is what connects markup to the service.
        /// </summary>
        public static readonly DependencyProperty IsRegisteredViewProperty =
            DependencyProperty.RegisterAttached(
                "IsRegisteredView",
                typeof(bool),
                typeof(DialogService),
                new UIPropertyMetadata(IsRegisteredViewPropertyChanged));

        /// <summary>
        /// Must be assigned before any view changes IsRegisteredView, because the change callback
        /// calls through this field.
        /// </summary>
        public static IDialogService CommonDialogService;

        public static bool GetIsRegisteredView(FrameworkElement target)
        {
            return (bool)target.GetValue(IsRegisteredViewProperty);
        }

        public static void SetIsRegisteredView(FrameworkElement target, bool value)
        {
            target.SetValue(IsRegisteredViewProperty, value);
        }

        public virtual void Register(FrameworkElement view)
        {
            throw new NotImplementedException();
        }

        public virtual bool? ShowDialog<T>(ViewModelBase ownerViewModel, ViewModelBase viewModel)
            where T : Window
        {
            throw new NotImplementedException();
        }

        public virtual bool? ShowDialog(Window dialog)
        {
            return DialogHelper.ShowDialog(dialog);
        }

        public virtual bool? ShowDialog(CommonDialog dialog)
        {
            // Common dialogs are parented to the main window when a current client exists, and are
            // shown with a null owner otherwise.
            return dialog.ShowDialog(GaltenixClient.Current?.MainWindow);
        }

        public virtual void Show(Window window)
        {
            window.Show();
        }

        public virtual void Unregister(FrameworkElement view)
        {
            throw new NotImplementedException();
        }

        public virtual MessageBoxResult ShowMessageBox(
            ViewModelBase ownerViewModel,
            string messageBoxText,
            string caption,
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.Information)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon);
        }

        private static void IsRegisteredViewPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // In the designer, no service is set up, so the change is ignored.
            if (DesignerProperties.GetIsInDesignMode(target))
            {
                return;
            }

            var view = target as FrameworkElement;
            if (view != null)
            {
                // True registers and false unregisters; with DialogService, Unregister throws for
                // a view that was never registered, so clearing the flag works only after it was
                // set.
                if ((bool)e.NewValue)
                {
                    CommonDialogService.Register(view);
                }
                else
                {
                    CommonDialogService.Unregister(view);
                }
            }
        }
    }
}
