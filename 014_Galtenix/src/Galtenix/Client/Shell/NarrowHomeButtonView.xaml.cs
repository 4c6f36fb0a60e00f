using System.Windows.Controls;

namespace Galtenix.Client.Shell
{
    /// <summary>
    /// Interaction logic for NarrowHomeButtonView.xaml
    /// </summary>
    public partial class NarrowHomeButtonView : UserControl
    {
        /// <summary>
        /// Plain view with no code-behind logic.
        /// </summary>
        public NarrowHomeButtonView()
        {
            this.InitializeComponent();
        }
    }
}
