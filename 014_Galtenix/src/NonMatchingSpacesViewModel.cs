/*
 * A level area view model for spaces that do not match. It is drawn in red, semibold and at the
 * largest font size, with a fixed language label and no level.
 */
using System.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.RoomClient;
using RoomLevelAreaViewModel = Torvoza.RoomClient.RoomLevelAreaViewModel;

public class NonMatchingSpacesViewModel : LevelItemAreaViewModel
{
    public static string DefaultColor = "#FFFF0000";
    
    public NonMatchingSpacesViewModel(RoomLevelAreaViewModel oRoomLevelAreaVM) :
        base(oRoomLevelAreaVM)
    {
        cColor = DefaultColor;
        nFontSize = FONT_SIZE_MAX;
        oFontWeight = FontWeights.SemiBold;
    }


    public override string Color
    {
        get { return base.Color; }
        set
        {
            // The compare ignores case, so "#ffff0000" against the stored "#FFFF0000" leaves
            // base.Color unset.
            if (string.Compare(cColor, value, true) != 0)
            {
                base.Color = value;
            }
        }
    }

    public override string Label
    {
        get { return Language.GetLang("LANG_BIM_AREA_NO_FUNCTION"); }
    }

    public override LevelItem Level
    {
        // This area is never tied to a level.
        get { return null; }
    }
}
