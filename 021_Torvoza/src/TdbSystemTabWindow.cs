using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;

public class TdbSystemTabWindow : TdbTabWindow
{
	/// <summary>
	/// VO's Init(oTdbViewWindow, oProject): the system's detail page (DETAIL), technical data (SPEC), relations
	/// (RELATION, which MouseDrag and DropObjects reach) and, where the project shows maintenance routines, its
	/// routines (MAINTENANCE), then the dynamic tabs placed on systems and on both systems and components, editable
	/// with TDB edit rights (2).
	/// </summary>
	public TdbSystemTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oFieldDataManager = new TdbSystemFieldDataManager(oProject);
		oDetailWin = new TdbSystemDetailWindow(this, __Usual.op_Implicit(oProject));
		oTabControl.AppendTab(new __Symbol("DETAIL"), Languages.Language.GetLang("LANG_DETAILS"), oDetailWin, 0);
		oTabControl.AppendTab(new __Symbol("SPEC"), Languages.Language.GetLang("LANG_TECHNICAL_DATA"), new TdbSystemDataWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("RELATION"), Languages.Language.GetLang("LANG_CONNECTIONS"), new TdbSystemRelationListWindow(this, __Usual.op_Implicit(oProject)), 0);
		if (oProject.IsShowMaintenanceRoutinesForMidafen)
		{
			oTabControl.AppendTab(new __Symbol("MAINTENANCE"), Languages.Language.GetLang("LANG_MIDAFEN_MAINTENANCE"), new TdbMaintenanceOccurrenceInSysCompListWindow(this, __Usual.op_Implicit(oProject)), 0);
		}
		AppendDynamicTabs("system", 2);
		AppendDynamicTabs("comp_and_sys", 2);
		oTabControl.SelectTab(new __Symbol("DETAIL"));
	}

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
