using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Linking
{
    /// <summary>
    /// Lógica de interacción para LinkToRevitView.xaml
    /// </summary>
    public partial class LinkToRevitView : UserControl, IView
    {
        /// <summary>
        /// Code-behind only loads the XAML; behaviour lives in LinkToRevitViewModel.
        /// </summary>
        public LinkToRevitView()
        {
            this.InitializeComponent();
        }
    }
}
