using System.Windows;

namespace Torvoza.Galtenix.Revit.ImportRooms.View
{
    public partial class ImportRoomsWindow : Window
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout and must run before any named elements are
        /// used.
        /// </summary>
        public ImportRoomsWindow()
        {
            // Код InitializeComponent сгенерирован событием Build Action=Page
            InitializeComponent();
        }
    }
}
