/*
 * Dialog window code-behind that attaches to an owner window and loads its content from XAML.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace SYVARO.Systems.SelectComponent
{
    public partial class SelectComponentToBecomeMemberView : DialogWindow, IView
    {
        public SelectComponentToBecomeMemberView(Window owner)
            : base(owner)
        {
            InitializeComponent();
        }
    }
}
