/*
 * View models for choosing which rooms to import, grouped by level. A level view model wraps a
 * RoomLevelGraphNode and builds one room view model per given room, each starting as selected. A
 * room counts as selected only if its own flag is set and its level can be created and has no
 * sub-levels. The level's rooms to import and its own ToBeImported are filtered from the room view
 * models on each read, so they follow every later change to a room's flag.
 */
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    /// <summary>
    /// Immutable pairing of a display label and a value for one combo box entry.
    /// </summary>
    public class ComboBoxTextValueItem<TValue>
    {
        public ComboBoxTextValueItem(string label, TValue value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        public TValue Value { get; }
    }

    public class ImportedRoomLevelViewModel : ViewModelBase, ILevelToBeImported
    {
        private readonly RoomLevelGraphNode levelToBeImported;
        private readonly IList<ImportedRoomViewModel> allRoomsInLevel;

        public ImportedRoomLevelViewModel(RoomLevelGraphNode levelToBeImported, IEnumerable<ImportRoom> roomsInLevel)
        {
            this.levelToBeImported = levelToBeImported;
            allRoomsInLevel = roomsInLevel.Select(r => new ImportedRoomViewModel(levelToBeImported, r)).ToList();
        }

        public RoomLevelGraphNode LevelDefinition => levelToBeImported;
        public IEnumerable<ImportRoom> RoomsToBeImported => allRoomsInLevel.Where(roomVm => roomVm.ToBeImported).Select(roomVm => roomVm.RoomToBeImported);
        public IEnumerable<ImportedRoomViewModel> AllRoomsInLevel => allRoomsInLevel;

        public bool CanBeImported
        {
            get { return levelToBeImported.CanBeCreated && !levelToBeImported.HasSubLevels; }
        }

        public bool ToBeImported
        {
            get
            {
                // A level with no rooms, or with every room deselected, is never imported.
                return CanBeImported && allRoomsInLevel.Any(roomVm => roomVm.ToBeImported);
            }
        }
    }

    public class ImportedRoomViewModel : ViewModelBase
    {
        private bool toBeImported;
        private readonly ImportRoom roomToBeImported;

        public ImportedRoomViewModel(RoomLevelGraphNode lvlNode, ImportRoom roomToBeImported)
        {
            this.roomToBeImported = roomToBeImported;
            RoomName = roomToBeImported.Name;
            RoomNumber = roomToBeImported.Number;
            // Example: FullNo "1.2", Name "Ground" and status "exists" give "1.2 - Ground
            // (exists)"; a blank or whitespace status drops the parenthesis.
            LevelHeader = lvlNode.FullNo + " - " + lvlNode.Name + (!string.IsNullOrWhiteSpace(lvlNode.ImportStatusDescription) ? $" ({lvlNode.ImportStatusDescription})" : string.Empty);
            CanBeImported = lvlNode.CanBeCreated && !lvlNode.HasSubLevels;
            toBeImported = true;
        }

        public ImportRoom RoomToBeImported => roomToBeImported;
        public string RoomName { get; private set; }
        public string RoomNumber { get; private set; }
        public string LevelHeader { get; private set; }
        public bool CanBeImported { get; private set; }

        public bool ToBeImported
        {
            // Setting true on a room whose level cannot be imported still reads back false,
            // because the stored flag is masked by CanBeImported.
            get { return CanBeImported && toBeImported; }
            set
            {
                toBeImported = value;
                OnPropertyChanged("ToBeImported");
            }
        }
    }
}
