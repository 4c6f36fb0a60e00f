/*
 * Serves as the code-behind for a WPF user control that implements IView explicitly, so callers
 * that hold only IView can still reach the control's DataContext and dispatcher.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.ImportRooms.View
{
    /// <summary>
    /// Interaction logic for RoomLevelPropertySelectorView.xaml
    /// </summary>
    public partial class RoomLevelPropertySelectorView : UserControl, IView
    {
        public RoomLevelPropertySelectorView()
        {
            // Код InitializeComponent сгенерирован событием Build Action=Page
            InitializeComponent();
        }

        #region IView Members

        object IView.DataContext
        {
            // The value is assigned straight to the control's DataContext, which its bindings
            // resolve against.
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            // Returns the control's own dispatcher.
            get { return Dispatcher; }
        }

        #endregion

        
    }
}
