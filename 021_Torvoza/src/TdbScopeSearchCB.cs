/// <summary>
/// Combo box that, on gaining focus, makes control 100 of its owning dialog the default push button
/// and then passes the focus event to the base combo box; losing focus only reaches the base
/// handler, and the owner must be a DialogWindow.
/// </summary>
public class TdbScopeSearchCB : Vulcan.VO.ComboBox
{
	public TdbScopeSearchCB(params Vulcan.__Usual[] args) : base(args) { }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oFCE" })]
    public override Vulcan.__Usual FocusChange(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual result;
        Vulcan.__Usual oFCE = default(Vulcan.__Usual);
        if ((a != null) && (a.Length >= 1))
        {
            oFCE = a[0];
        }
        if ((bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oFCE), "GotFocus"))
        {
            Library.Functions.DialogWindow_ChangeDefaultPB((Vulcan.VO.DialogWindow)Vulcan.__Usual.ToObject(this.Owner), 100);
        }
        base.FocusChange(new Vulcan.__Usual[] { oFCE });
        result = Vulcan.__Usual._NIL;
        return result;
    }
}
