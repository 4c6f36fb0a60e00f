using System.Collections.Generic;
using System.Linq;
using Desktop.Rooms.ImportRooms.Model;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.ImportRooms.ViewModel
{
    /// <summary>
    /// Wraps one level and the rooms under it; room view models are built once, so their check
    /// states last as long as this object.
    /// </summary>
    public class ImportedRoomLevelViewModel : ViewModelBase, ILevelToBeImported
    {
        private readonly IList<ImportedRoomViewModel> allRoomsInLevel;

        public ImportedRoomLevelViewModel(RoomLevelGraphNode levelToBeImported, IEnumerable<ImportRoom> roomsInLevel)
        {
            LevelDefinition = levelToBeImported;
            allRoomsInLevel = roomsInLevel.Select(r => new ImportedRoomViewModel(levelToBeImported, r)).ToList();
        }

        public RoomLevelGraphNode LevelDefinition { get; }

        /// <summary>
        /// Re-evaluated on every read, so it always reflects the current check boxes.
        /// </summary>
        public IEnumerable<ImportRoom> RoomsToBeImported => allRoomsInLevel.Where(roomVm => roomVm.ToBeImported).Select(roomVm => roomVm.RoomToBeImported);

        public IEnumerable<ImportedRoomViewModel> AllRoomsInLevel => allRoomsInLevel;

        /// <summary>
        /// Only a level that can be created and has no sub-levels takes rooms.
        /// </summary>
        public bool CanBeImported => LevelDefinition.CanBeCreated && !LevelDefinition.HasSubLevels;

        /// <summary>
        /// A level is imported only while at least one of its rooms is checked.
        /// </summary>
        public bool ToBeImported => CanBeImported && allRoomsInLevel.Any(roomVm => roomVm.ToBeImported);
    }

    /// <summary>
    /// One row of the import list: a room with its check box, grouped under its level header.
    /// </summary>
    public class ImportedRoomViewModel : ViewModelBase
    {
        private bool toBeImported;

        public ImportedRoomViewModel(RoomLevelGraphNode lvlNode, ImportRoom roomToBeImported)
        {
            RoomToBeImported = roomToBeImported;
            RoomName = roomToBeImported.Name;
            RoomNumber = roomToBeImported.Number;
            // For example "2 - Ground floor (exists)"; the bracket part is left out when the status is blank.
            LevelHeader = lvlNode.FullNo + " - " + lvlNode.Name + (!string.IsNullOrWhiteSpace(lvlNode.ImportStatusDescription) ? $" ({lvlNode.ImportStatusDescription})" : string.Empty);
            CanBeImported = lvlNode.CanBeCreated && !lvlNode.HasSubLevels;
            // Rooms start checked; ToBeImported still reports false when the level cannot be imported.
            toBeImported = true;
        }

        public ImportRoom RoomToBeImported { get; }
        public string RoomName { get; }
        public string RoomNumber { get; }
        public string LevelHeader { get; }
        public bool CanBeImported { get; }

        public bool ToBeImported
        {
            get => CanBeImported && toBeImported;
            set
            {
                toBeImported = value;
                OnPropertyChanged(nameof(ToBeImported));
            }
        }
    }
}
