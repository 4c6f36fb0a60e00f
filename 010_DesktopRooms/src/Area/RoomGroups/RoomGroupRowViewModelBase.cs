/*
 * Holds the figures shown on a room group list row. LoadAreas copies in the programmed totals, and
 * the external data handler sets the space figures. The differences between the two are computed
 * on every read.
 */
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Rooms.Area.RoomGroups
{
    public class RoomGroupRowViewModelBase : ParametricItemListItemViewModelBase<RoomGroup>
    {
        public int Depth { get; protected set; }
      
        public int RoomCount { get; private set; }
        public int RoomTemplateCount { get; private set; }
        public decimal SumProgrammedNetArea { get; private set; }
        public decimal SumProgrammedGrossArea { get; private set; }
        public decimal SumDesignedNetArea { get; private set; }
        /// <summary>
        /// Derived properties are not stored: SpaceCount 12 and RoomCount 10 give
        /// DiffSpaceCountRoomCount 2, and a later change to either side shows at once.
        /// </summary>
        public decimal DiffSumDesignedNetSumProgrammedNet { get { return SumDesignedNetArea - SumProgrammedNetArea; } }
        public int SpaceCount { get; set; }
        public int DiffSpaceCountRoomCount { get { return SpaceCount - RoomCount; } }
        public decimal SumSpaceArea { get; set; }
        public decimal DiffSpaceAreaProgrammedNetArea { get { return SumSpaceArea - SumProgrammedNetArea; } }        
        /// <summary>
        /// Only the programmed figures are replaced; SpaceCount and SumSpaceArea keep their values.
        /// </summary>
        public void LoadAreas(RoomGroupAreas areas)
        {            
            this.RoomCount = areas.RoomCount;
            this.RoomTemplateCount = areas.RoomTemplateCount;
            this.SumProgrammedNetArea = areas.SumProgrammedNetArea;
            this.SumProgrammedGrossArea = areas.SumProgrammedGrossArea;
            this.SumDesignedNetArea = areas.SumDesignedNetArea;
        }       
    }
}
