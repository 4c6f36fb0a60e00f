namespace Galtenix.Client.Shell.Midafen
{
    using System.Windows;
    using System.Windows.Controls;
    using Frontend.WPF.View;
    using Infrastructure.Notification;


    /// <summary>
    /// Interaction logic for MidafenView.xaml
    /// </summary>
    internal partial class MidafenView : UserControl, IClosableView
    {
        // The view model is handed in by the container (MidafenConfiguration.ViewType; nothing else sets the
        // DataContext that LegacyContentHost binds), as SettingsMenuView takes its own.
        public MidafenView(MidafenViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }

        /// <summary>
        /// The view contract sets the data context through an explicit interface member that has
        /// only a setter.
        /// </summary>
        object IView.DataContext
        {
            set
            {
                this.DataContext = value;
            }
        }

        public WeakEvent Closing
        {
            get;
            set;
        }

        /// <summary>
        /// Closing unloads the hosted older view. The bound content must be a
        /// LegacyContentHostView, or the cast throws.
        /// </summary>
        public void Close()
        {
            ((Desktop.Common.Dialogs.Legacy.LegacyContentHostView)this.LegacyContentHost.Content).Unload();
        }
    }
}
