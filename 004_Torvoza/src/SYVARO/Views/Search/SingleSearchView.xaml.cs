using Frontend.WPF.View;

namespace SYVARO.Views.Search
{
    /// <summary>
    /// Interaction logic for SingleSearchView.xaml
    /// </summary>
    public partial class SingleSearchView : IView
    {
        /// <summary>
        /// Loads the XAML markup before use, which declares no child content.
        /// </summary>
        public SingleSearchView()
        {
            this.InitializeComponent();
        }
    }
}
