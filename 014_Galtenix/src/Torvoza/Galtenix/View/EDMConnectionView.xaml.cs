using System.Windows.Controls;

namespace Torvoza.Galtenix.View
{
    public partial class EDMConnectionView : UserControl
    {
        public EDMConnectionView()
        {
            InitializeComponent();
        }
    }
}
