/*
 * Wraps one level node and its rooms for the import UI, building one room view model per room when
 * it is constructed. The set of rooms to import is recomputed on each read from the room view
 * models' ToBeImported flags. The level counts as imported only when it can be created, has no
 * sub-levels and has at least one selected room.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using Frontend.WPF.ViewModel;
    using global::Torvoza.Galtenix.Revit.ImportRooms.Model;

    public class ImportedRoomLevelViewModel : ViewModelBase, ILevelToBeImported
    {
        private readonly RoomLevelGraphNode levelToBeImported;
        private readonly IList<ImportedRoomViewModel> allRoomsInLevel;

        public ImportedRoomLevelViewModel(RoomLevelGraphNode levelToBeImported, IEnumerable<ImportRoom> roomsInLevel)
        {
            this.levelToBeImported = levelToBeImported;
            // ToList creates the room view models once, so their selection state persists; a lazy
            // Select would build fresh instances on every enumeration and lose it.
            this.allRoomsInLevel = roomsInLevel.Select(r => new ImportedRoomViewModel(levelToBeImported, r)).ToList();
        }

        public RoomLevelGraphNode LevelDefinition
        {
            get { return this.levelToBeImported; }
        }

        public IEnumerable<ImportRoom> RoomsToBeImported
        {
            get
            {
                // Deferred query: each enumeration reflects the current selection, not the
                // selection at the time the property was read.
                return this.allRoomsInLevel.Where(roomVM => roomVM.ToBeImported)
                    .Select(roomVM => roomVM.RoomToBeImported);
            }
        }

        public IEnumerable<ImportedRoomViewModel> AllRoomsInLevel
        {
            get
            {
                return this.allRoomsInLevel;
            }
        }

        public bool CanBeImported
        {
            get { return this.levelToBeImported.CanBeCreated && !this.levelToBeImported.HasSubLevels; }
        }
        /// <summary>
        /// A level with zero rooms makes Any return false, so it is never marked for import even
        /// when it can be created.
        /// </summary>
        public bool ToBeImported
        {
            get { return this.CanBeImported && this.allRoomsInLevel.Any(roomVM => roomVM.ToBeImported); }
        }
    }
}
