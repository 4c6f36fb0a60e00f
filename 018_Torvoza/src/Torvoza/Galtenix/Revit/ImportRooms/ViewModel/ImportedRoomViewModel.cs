/*
 * Represents one Revit room as a row in the import list. It copies the room's name and number and
 * builds the group header from the level graph node the room belongs to. The node also decides
 * whether the room can be imported, and ToBeImported holds the user's checkbox choice, capped by
 * that decision.
 */
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.ImportRooms.Model;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    public class ImportedRoomViewModel : ViewModelBase
    {
        private readonly ImportRoom roomToBeImported;
        private bool toBeImported;

        public ImportedRoomViewModel(RoomLevelGraphNode lvlNode, ImportRoom roomToBeImported)
        {
            this.roomToBeImported = roomToBeImported;

            this.RoomName = roomToBeImported.Name;
            this.RoomNumber = roomToBeImported.Number;

            // For example FullNo "1.2", Name "Ground" and status "new" give "1.2 - Ground (new)";
            // a blank status adds no suffix.
            this.LevelHeader = lvlNode.FullNo + " - " + lvlNode.Name +
                               (!string.IsNullOrWhiteSpace(lvlNode.ImportStatusDescription)
                                   ? string.Format(" ({0})", lvlNode.ImportStatusDescription)
                                   : string.Empty);
            // Only a level that can be created and has no sub levels can take rooms.
            this.CanBeImported = lvlNode.CanBeCreated && !lvlNode.HasSubLevels;
            
            // Rooms start checked; the ToBeImported getter still hides this for rooms that cannot
            // be imported.
            this.toBeImported = true;
        }

        public ImportRoom RoomToBeImported { get { return roomToBeImported; } }

        public string RoomName { get; private set; }
        public string RoomNumber { get; private set; }

        public string LevelHeader { get; private set; }
        public bool CanBeImported { get; private set; }
        public bool ToBeImported
        {
            // The stored flag is ANDed with CanBeImported, so a room that cannot be imported reads
            // false even after being set to true.
            get { return CanBeImported && toBeImported; }
            set
            {
                this.toBeImported = value;
                this.OnPropertyChanged("ToBeImported");
            }
        }
    }
}
