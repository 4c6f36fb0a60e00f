using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;

public class TdbSystemTabWindow : TdbTabWindow
{
    protected TdbSystemDetailWindow oDetailWin;

    /// <summary>
    /// An empty item clears the heading; otherwise the heading shows the system number followed by
    /// its name.
    /// </summary>
    public override void LoadHeading(DBItem oItem)
    {

        if (!Functions.Empty(__Usual.op_Implicit(oItem)))
        {

            TdbSystem oSystem = (TdbSystem)oItem;
            this.oHeading.TextValue = Languages.Language.GetLang("LANG_SYSTEM") + ": " + oSystem.Number + " - " + oSystem.Name;

        }
        else
            this.oHeading.TextValue = "";

    }
}
