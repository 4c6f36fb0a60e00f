namespace Galtenix.Client.Shell.Midafen
{
    using System.Windows;
    using System.Windows.Controls;
    using Frontend.WPF.View;
    using Infrastructure.Notification;


    /// <summary>
    /// Interaction logic for MidafenView.xaml
    /// </summary>
    public partial class MidafenView : UserControl, IClosableView
    {
        public MidafenView()
        {
            this.InitializeComponent();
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
