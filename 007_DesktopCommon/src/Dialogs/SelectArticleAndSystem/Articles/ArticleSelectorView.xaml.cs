/*
 * WPF user control, marked as an IView, whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Articles
{
    /// <summary>
    /// Interaction logic for ArticleSelectorView.xaml
    /// </summary>
    public partial class ArticleSelectorView : UserControl, IView
    {
        public ArticleSelectorView()
        {
            // Without this call the control's XAML content is never built.
            InitializeComponent();
        }
    }
}
