/*
 * Row for one room level. The label is indented by depth. The color is copied from the room level
 * and written back on Save. Label changes on the room level, and changes on the area data, are
 * forwarded as property change notices.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;

public class RoomLevelViewModel : RoomLevelBaseViewModel {
    private static string cDelimiter;
    private Torvoza.Galtenix.Classes.RoomLevel oRoomLevel;
    private string cPrefix;

    static RoomLevelViewModel() {
        cDelimiter = "    ";
    }

    public RoomLevelViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM, GrossNetAreaData oAreaData, Torvoza.Galtenix.Classes.RoomLevel oRoomLevel) : base(oRoomLevelAreaVM, oAreaData) {
        cPrefix = "";
        this.oRoomLevel = oRoomLevel;
        // Adds the four-space delimiter once per depth level; for example, depth 2 gives eight
        // spaces before the label, and a depth of 0 or below leaves no prefix.
        for (int nDepth = 1; nDepth <= oRoomLevel.Depth; nDepth++) {
            cPrefix += cDelimiter;
        }
        cColor = this.oRoomLevel.Color;
        this.oRoomLevel.PropertyChanged += RoomLevelPropertyChanged;
        this.oAreaData.PropertyChanged += AreaDataPropertyChanged;
    }

    public sealed override void Reload() {
        base.Reload();
        cColor = oRoomLevel.Color;
        OnPropertyChanged("Color");
    }

    public override decimal BimArea {
        get { return oRoomLevel.BimAreaAsDecimal; }
    }

    public override LevelItem Level {
        get { return oRoomLevel; }
    }

    public virtual Torvoza.Galtenix.Classes.RoomLevel RoomLevel {
        get { return oRoomLevel; }
    }

    public override int IfcSpaceCount {
        get { return oRoomLevel.NoSpaces; }
    }

    public override string Label {
        get { return cPrefix + oRoomLevel.Label; }
    }

    /// <summary>
    /// base.Save runs before the color is copied back. The changed flag is cleared only when the
    /// room level's own save reports success.
    /// </summary>
    public sealed override void Save() {
        base.Save();
        oRoomLevel.Color = cColor;
        if (oRoomLevel.Save()) {
            lHasChanged = false;
        }
    }

    private void RoomLevelPropertyChanged(object oSender, System.ComponentModel.PropertyChangedEventArgs e) {
        if (e.PropertyName == "Label") {
            OnPropertyChanged("Label");
        }
    }
}
