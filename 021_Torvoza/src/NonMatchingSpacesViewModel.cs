/*
 * A row of the room level area view that stands for spaces matched to no function. It uses a fixed
 * default color, the largest font size in semi-bold, and a translated fixed label.
 */
using Torvoza.RoomClient;

public class NonMatchingSpacesViewModel : LevelItemAreaViewModel {
    public static string DefaultColor;

    static NonMatchingSpacesViewModel() {
        DefaultColor = "#FFFF0000";
    }

    public NonMatchingSpacesViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM) : base(oRoomLevelAreaVM) {
        cColor = DefaultColor;
        nFontSize = LevelItemAreaViewModel.FONT_SIZE_MAX;
        oFontWeight = System.Windows.FontWeights.SemiBold;
    }

    public override string Color {
        get {
            return base.Color;
        }
        set {
            // The comparison ignores case, so a value that differs from the current one only in
            // letter case never reaches the base setter.
            if (string.Compare(cColor, value, true) != 0) {
                base.Color = value;
            }
        }
    }

    public override string Label {
        get {
            return Languages.Language.GetLang("LANG_BIM_AREA_NO_FUNCTION");
        }
    }

    /// <summary>
    /// No level item lies behind this row, so Level is always null.
    /// </summary>
    public override Torvoza.Galtenix.Classes.LevelItem Level {
        get {
            return null;
        }
    }
}
