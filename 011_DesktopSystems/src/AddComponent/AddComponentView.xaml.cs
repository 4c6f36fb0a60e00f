/*
 * Code-behind for a dialog window with an owner window, exposing its data context and dispatcher
 * to callers through the IView interface.
 */
using System.Windows;
using System.Windows.Threading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Systems.AddComponent
{
    /// <summary>
    /// Interaction logic for AddComponentView.xaml
    /// </summary>
    public partial class AddComponentView : DialogWindow, IView
    {
        public AddComponentView(Window owner) : base(owner)
        {
            InitializeComponent();
        }

        /// <summary>
        /// These are explicit implementations, so they appear only through an IView reference,
        /// where the context can be set but not read back.
        /// </summary>
        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
    }
}
