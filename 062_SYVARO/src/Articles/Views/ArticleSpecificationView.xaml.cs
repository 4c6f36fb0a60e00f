/*
 * Code-behind that loads its XAML and exposes its GuiControl through a read-only DynGuiControl
 * property.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using Desktop.Common.DynGui;

namespace SYVARO.Articles.Views
{
    public partial class ArticleSpecificationView : UserControl, IView
    {
        public ArticleSpecificationView()
        {
            InitializeComponent();
        }

        public DynGuiControl DynGuiControl
        {
            get { return GuiControl; }
        }
    }
}
