using Vo.ProjectLibrary;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

public class TdbStandardComponentTabWindow : TdbTabWindow
{
	public TdbStandardComponentTabWindow(params Vulcan.__Usual[] args) : base(args) { }

    public override void LoadHeading(DBItem oItem)
    {

        // An empty item clears the heading rather than keeping the previous item's name.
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

        // Switches to the detail tab first, because the next lines cast the selected page to the
        // detail window.
        if (this.oTabControl.SelectedTab != new __Symbol("DETAIL"))
            this.oTabControl.SelectTab(new __Symbol("DETAIL"));

        ((TdbStandardComponentDetailWindow)__Usual.ToObject(this.oTabControl.SelectedTabPage)).Load(oItem, true);
        ((TdbStandardComponentDetailWindow)__Usual.ToObject(this.oTabControl.SelectedTabPage)).SetNameControlFocus();

    }

    public override void ReloadSpesification(params __Usual[] a)
    {

        Library.Functions.DebugOutput("ReloadSpesification NA");

    }

    public virtual void UserViewTypeChanged(string cToType)
    {

        Library.Functions.DebugOutput("UserViewTypeChanged NA");

    }
}
