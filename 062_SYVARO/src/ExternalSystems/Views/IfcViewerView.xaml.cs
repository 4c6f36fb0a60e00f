/*
 * Hosts the model viewer, a Windows Forms control inside a WPF user control, and can replace it
 * with a text message. The status message decides which of the two is visible. A weak event tells
 * listeners when the hosted viewer form has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.ExternalSystems.Views
{
    public partial class IfcViewerView : UserControl, IView
    {
        /// <summary>
        /// Fired from OnViewerFormLoaded; being a weak event, it does not keep subscribers alive.
        /// </summary>
        public WeakEvent ViewerLoaded = new WeakEvent();

        public IfcViewerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only. Null or empty text shows the viewer and hides the message box. Any other
        /// text hides the viewer and shows the text.
        /// </summary>
        public string StatusMessage
        {
            set
            {
                var message = value;
                if (string.IsNullOrEmpty(message))
                {
                    WindowsFormsHost.Visibility = Visibility.Visible;
                    StatusMessageBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    WindowsFormsHost.Visibility = Visibility.Hidden;
                    StatusMessageBox.Visibility = Visibility.Visible;
                    TextBlock.Text = message;
                }
            }
        }

        private void OnViewerFormLoaded(object sender, RoutedEventArgs e)
        {
            ViewerLoaded.Fire();
        }
    }
}
