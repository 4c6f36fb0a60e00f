/*
 * Code-behind for a dialog window that hands its owner window to the base dialog class and then
 * loads its XAML-defined content.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Controls;

namespace Desktop.Systems.SelectComponent
{
    public partial class SelectSystemComponentMembershipView : DialogWindow, IView
    {
        public SelectSystemComponentMembershipView(Window owner) : base(owner)
        {
            InitializeComponent();
        }
    }
}
