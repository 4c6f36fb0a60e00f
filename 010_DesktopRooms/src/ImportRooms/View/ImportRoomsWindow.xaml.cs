using Frontend.WPF.Dialogs;

namespace Desktop.Rooms.ImportRooms.View
{
    /// <summary>
    /// The room import dialog of the client (IFC) and the plug-ins (Revit, ArchiCAD); its behaviour
    /// comes from the bound ImportRoomsViewModel.
    /// </summary>
    public partial class ImportRoomsWindow : DialogWindow
    {
        public ImportRoomsWindow() : this(OwnerType.Auto)
        {
        }

        public ImportRoomsWindow(OwnerType ownerType) : base(ownerType)
        {
            InitializeComponent();
        }
    }
}
