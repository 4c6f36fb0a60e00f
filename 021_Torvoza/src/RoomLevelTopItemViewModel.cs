/*
 * Top row of a room level tree that totals its child room levels. SumData walks the children once.
 * It adds BIM area, space count, member count and function planner gross and net area into this
 * row's fields and the top item's NoMembers. It then asks the area data to recompute and raises
 * change notices for the counts. Function planner gross, net and factor are served from these
 * sums, not from the area data.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;

public class RoomLevelTopItemViewModel : RoomLevelBaseViewModel {
    private Torvoza.Galtenix.Classes.RoomLevelTopItem oRoomLevelTopItem;
    private decimal nFunctionPlannerNetArea;

    public RoomLevelTopItemViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM, GrossNetAreaData oAreaData, Torvoza.Galtenix.Classes.RoomLevelTopItem oRoomLevelTopItem) : base(oRoomLevelAreaVM, oAreaData) {
        this.oRoomLevelTopItem = oRoomLevelTopItem;
        this.oAreaData.PropertyChanged += AreaDataPropertyChanged;
    }

    public override string Label {
        get { return oRoomLevelTopItem.Label; }
    }

    public override decimal FunctionPlannerGrossArea {
        get { return nFunctionPlannerGrossArea; }
    }

    public override LevelItem Level {
        get { return oRoomLevelTopItem; }
    }

    public virtual Torvoza.Galtenix.Classes.RoomLevelTopItem RoomLevelTopItem {
        get { return oRoomLevelTopItem; }
    }

    public override decimal FunctionPlannerNetArea {
        get { return nFunctionPlannerNetArea; }
    }

    public override decimal FunctionPlannerGrossNetFactor {
        get {
            // Returns 0 when the net sum is zero instead of dividing. Otherwise it returns gross
            // over net rounded to two decimals; for example, gross 150 and net 120 give 1.25.
            if (nFunctionPlannerNetArea == 0m) {
                return 0m;
            }
            return System.Math.Round(nFunctionPlannerGrossArea / nFunctionPlannerNetArea, 2);
        }
    }

    public virtual void SumData() {
        Vulcan.__Array aChildren = oRoomLevelTopItem.Children;
        int nCount = aChildren.Count;
        // Counts from 1 to Count and reads element nIndex - 1, so every child from position 0 on
        // is visited. Each child must be a RoomLevel or the cast throws. Totals are added onto the
        // current field values, which are not reset here.
        for (int nIndex = 1; nIndex <= nCount; nIndex++) {
            Torvoza.Galtenix.Classes.RoomLevel oChild = (Torvoza.Galtenix.Classes.RoomLevel)Vulcan.__Usual.ToObject(aChildren.__GetElement(nIndex - 1));
            nBimArea += oChild.BimAreaAsDecimal;
            // checked makes an int overflow throw OverflowException instead of wrapping.
            nIfcSpaceCount = checked(nIfcSpaceCount + oChild.NoSpaces);
            oRoomLevelTopItem.NoMembers = checked(oRoomLevelTopItem.NoMembers + oChild.NoMembers);
            nFunctionPlannerGrossArea += oChild.FunctionPlannerGrossArea;
            nFunctionPlannerNetArea += oChild.FunctionPlannerNetArea;
        }
        oAreaData.ComputeAreaData();
        OnPropertyChanged("BimArea");
        OnPropertyChanged("IfcSpaceCount");
        OnPropertyChanged("RoomCount");
    }
}
