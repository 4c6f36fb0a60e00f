/*
 * Exposes the room level property selector control through IView. The explicit members forward a
 * data context assignment and hand out the control's dispatcher, and the constructor loads the
 * XAML content.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.View
{
    using Frontend.WPF.View;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for RoomLevelPropertySelectorView.xaml
    /// </summary>
    public partial class RoomLevelPropertySelectorView : UserControl, IView
    {
        public RoomLevelPropertySelectorView()
        {
            this.InitializeComponent();
        }

        object IView.DataContext
        {
            set { this.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }
    }
}
