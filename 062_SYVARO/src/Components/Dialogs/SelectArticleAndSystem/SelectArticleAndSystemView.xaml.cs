/*
 * Code-behind for the article-and-system dialog window: it passes the owner window to the
 * DialogWindow base, then loads the XAML layout.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem
{
    public partial class SelectArticleAndSystemView : DialogWindow, IView
    {
        public SelectArticleAndSystemView(Window owner) : base(owner)
        {
            InitializeComponent();
        }
    }
}
