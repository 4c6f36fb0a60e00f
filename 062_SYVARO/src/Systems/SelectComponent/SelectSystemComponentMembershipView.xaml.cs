/*
 * A second dialog window of the same shape: it takes an owner window and builds its content from
 * XAML.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace SYVARO.Systems.SelectComponent
{
    public partial class SelectSystemComponentMembershipView : DialogWindow, IView
    {
        public SelectSystemComponentMembershipView(Window owner)
            : base(owner)
        {
            InitializeComponent();
        }
    }
}
