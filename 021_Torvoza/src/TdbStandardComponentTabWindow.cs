/*
 * Tab window for a standard component with detail, technical data and classification pages, opened
 * on the detail page. The heading shows the component's name. A newly added component is loaded
 * into the detail page with its name field focused.
 */
using Vo.ProjectLibrary;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

public class TdbStandardComponentTabWindow : TdbTabWindow
{
	/// <summary>
	/// VO's Init(oTdbViewWindow, oProject): the standard component's detail page (DETAIL, which
	/// NewStandardComponentAdded loads), its technical data (SPEC) and its component types (CLASSIFICATION).
	/// </summary>
	public TdbStandardComponentTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oFieldDataManager = new TdbStandardComponentFieldDataManager(oProject);
		oTabControl.AppendTab(new __Symbol("DETAIL"), Languages.Language.GetLang("LANG_DETAILS"), new TdbStandardComponentDetailWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("SPEC"), Languages.Language.GetLang("LANG_TECHNICAL_DATA"), new TdbStandardComponentDataWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.AppendTab(new __Symbol("CLASSIFICATION"), Languages.Language.GetLang("LANG_CLASSIFICATIONS"), new TdbStandardComponentClassificationListWindow(this, __Usual.op_Implicit(oProject)), 0);
		oTabControl.SelectTab(new __Symbol("DETAIL"));
	}

    public override void LoadHeading(DBItem oItem)
    {

        // An empty item clears the heading. Otherwise the heading is the standard-component label,
        // a colon and the component's name.
        if (!Functions.Empty(__Usual.op_Implicit(oItem)))
        {

            TdbStandardComponent oComponent = (TdbStandardComponent)oItem;
            this.oHeading.TextValue = Languages.Language.GetLang("LANG_STANDARD_COMPONENT") + ": " + oComponent.Name;

        }
        else
            this.oHeading.TextValue = "";

    }

    public virtual void NewStandardComponentAdded(DBItem oItem)
    {

        // The detail page must be selected first, because SelectedTabPage is cast to the detail
        // window and any other page would make that cast fail.
        if (this.oTabControl.SelectedTab != new __Symbol("DETAIL"))
            this.oTabControl.SelectTab(new __Symbol("DETAIL"));

        ((TdbStandardComponentDetailWindow)__Usual.ToObject(this.oTabControl.SelectedTabPage)).Load(oItem, true);
        ((TdbStandardComponentDetailWindow)__Usual.ToObject(this.oTabControl.SelectedTabPage)).SetNameControlFocus();

    }

    /// <summary>
    /// This override and UserViewTypeChanged only write a debug line and change nothing else.
    /// </summary>
    public override void ReloadSpesification(params __Usual[] a)
    {

        Library.Functions.DebugOutput("ReloadSpesification NA");

    }

    public virtual void UserViewTypeChanged(string cToType)
    {

        Library.Functions.DebugOutput("UserViewTypeChanged NA");

    }
}
