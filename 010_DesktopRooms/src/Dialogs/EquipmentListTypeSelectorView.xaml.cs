/*
 * Code-behind for the selector's WPF user control: it runs InitializeComponent and exposes the
 * control's DataContext (set only) and Dispatcher through explicit IView members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Rooms.Dialogs
{
    /// <summary> Interaction logic for EquipmentListTypeSelectorView.xaml </summary>
    public partial class EquipmentListTypeSelectorView : UserControl, IView
    {
        public EquipmentListTypeSelectorView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return base.Dispatcher; }
        }
    }
}
