/*
 * Code-behind for a dialog window that passes its owner window to the base dialog class and then
 * loads its XAML content.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Controls;

namespace Desktop.Systems.SelectComponent
{
    public partial class SelectComponentToBecomeMemberView : DialogWindow, IView
    {
        public SelectComponentToBecomeMemberView(Window owner) : base(owner)
        {
            InitializeComponent();
        }
    }
}
