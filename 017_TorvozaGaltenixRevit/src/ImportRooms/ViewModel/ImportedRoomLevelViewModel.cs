/*
 * Wraps a room-level graph node and its rooms for the import view, with one view model per room
 * holding a user-settable import flag. A room's effective flag and a level's importability both
 * need the level to be creatable and to have no sub-levels, so only leaf levels take part. The
 * level reports what to import by filtering its rooms on that flag.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel {
    public class ImportedRoomLevelViewModel : ViewModelBase, ILevelToBeImported {
        private readonly RoomLevelGraphNode levelToBeImported;
        private readonly IList<ImportedRoomViewModel> allRoomsInLevel;

        public ImportedRoomLevelViewModel(RoomLevelGraphNode levelToBeImported,
            IEnumerable<ImportRoom> roomsInLevel) {
            this.levelToBeImported = levelToBeImported;
            // Materialized once, so the per-room view models and their flags persist across reads.
            allRoomsInLevel = (roomsInLevel.Select(r => new ImportedRoomViewModel(levelToBeImported, r))).ToList();
        }

        public RoomLevelGraphNode LevelDefinition
        {
            get { return levelToBeImported; }
        }
	 
        public IEnumerable<ImportRoom> RoomsToBeImported {
            get { return allRoomsInLevel.Where(roomVM => roomVM.ToBeImported).Select(roomVM => roomVM.RoomToBeImported); }
        }

        public IEnumerable<ImportedRoomViewModel> AllRoomsInLevel {
            get { return this.allRoomsInLevel; }
        }

        public bool CanBeImported {
            get { return levelToBeImported.CanBeCreated && !levelToBeImported.HasSubLevels; }
        }

        public bool ToBeImported {
            get {
                // False for a level with no rooms, even when it can be imported.
                return CanBeImported && this.allRoomsInLevel.Any(roomVM => roomVM.ToBeImported);
            }
        }
    }

    public class ImportedRoomViewModel : ViewModelBase {
        private readonly ImportRoom roomToBeImported;
        private bool toBeImported;

        public ImportedRoomViewModel(RoomLevelGraphNode lvlNode, ImportRoom roomToBeImported) {
            this.roomToBeImported = roomToBeImported;
            RoomName = roomToBeImported.Name;
            RoomNumber = roomToBeImported.Number;
            // For example, FullNo "1.2", Name "Offices" and status "new" give "1.2 - Offices
            // (new)"; a blank status adds nothing.
            LevelHeader = lvlNode.FullNo + " - " + lvlNode.Name + 
                (!string.IsNullOrWhiteSpace(lvlNode.ImportStatusDescription) ? string.Format(" ({0})", lvlNode.ImportStatusDescription) : string.Empty);
            CanBeImported = lvlNode.CanBeCreated && !lvlNode.HasSubLevels;
            // Rooms start selected, but the getter still reports false when the level cannot be
            // imported.
            toBeImported = true;
        }

        public ImportRoom RoomToBeImported { get{ return roomToBeImported; } }
        public string RoomName { get; private set; }
        public string RoomNumber { get; private set; }
        public string LevelHeader { get; private set; }
        public bool CanBeImported { get; private set; }

        public bool ToBeImported {
            get {
                return CanBeImported && toBeImported;
            }
            set {
                // Raises the change notification even when the value is unchanged.
                toBeImported = value;
                OnPropertyChanged("ToBeImported");
            }
        }
    }
}
