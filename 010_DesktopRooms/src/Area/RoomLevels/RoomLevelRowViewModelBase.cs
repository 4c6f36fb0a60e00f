/*
 * Common base for room level list rows, carrying the tree position and space figures; the
 * difference properties are plain stored values written by the external data handler.
 */
using Domain;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class RoomLevelRowViewModelBase : ParametricItemListItemViewModelBase<RoomLevel>
    {
        public int Depth { get; protected set; }
        public string SortString { get; set; }
        public int SpaceCount { get; set; }
        public int DiffSpaceCountRoomCount { get; set; }
        public decimal SumSpaceArea { get; set; }
        public decimal DiffSpaceAreaProgrammedNetArea { get; set; }        
    }
}
