/*
 * Window for choosing articles and a system; its constructor passes the owner to DialogWindow and
 * loads the XAML.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem
{
    public partial class SelectArticleAndSystemView : DialogWindow, IView
    {
        public SelectArticleAndSystemView(Window owner) : base(owner)
        {
            InitializeComponent();
        }
    }
}
