/// <summary>
/// Search dialog whose scope combo box selects whether components, systems or both are searched.
/// </summary>
public class TdbChooseSystemAndComponentDialog : TdbAbstractChooseComponentOrSystemDialog
{
    /// <summary>
    /// VO's Init(oOwner, oProject) as the relation, maintenance and file dialogs make it: the base's search and
    /// list, and below the list the scope DoSearch reads (both, components "C" or systems "S"), both at first.
    /// </summary>
    public TdbChooseSystemAndComponentDialog(params Vulcan.__Usual[] args) : base(args)
    {
        oSearchScopeCB = new TdbScopeSearchCB(Vulcan.__Usual.op_Implicit(this), 103, (Vulcan.__Usual)new Vulcan.VO.Point(5, 9), (Vulcan.__Usual)new Vulcan.VO.Dimension(200, 100), 3);
        oSearchScopeCB.FillUsing(new Vulcan.__Array(new Vulcan.__Usual[] {
            new Vulcan.__Array(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_ALL"), "" }),
            new Vulcan.__Array(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_COMPONENTS"), "C" }),
            new Vulcan.__Array(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_SYSTEMS"), "S" }) }));
        oSearchScopeCB.SelectItem(1);
    }

    protected TdbScopeSearchCB oSearchScopeCB;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override Vulcan.__Array DoSearch(params Vulcan.__Usual[] a)
    {
        Vulcan.__Array result;
        //common function to filter component or system or combo of both:
        Torvoza.Galtenix.Classes.TdbManager oManager = (Torvoza.Galtenix.Classes.TdbManager)oProject.TdbManager;
        // Scope "C" searches only components and "S" only systems; any other value, including an
        // empty one, searches both.
        if (this.oSearchScopeCB.Value == "C")//component
        {
            // The two empty strings and the zero are passed unchanged to all three searches, so
            // every scope filters only by number, name and the editable flag.
            result = oManager.SearchComponents((string)this.oSearchNumberSLE.CurrentText, (string)this.oSearchNameSLE.CurrentText, "", "", 0, this.lSearchOnlyEditable, false);
        }
        else if (this.oSearchScopeCB.Value == "S")
        {
            result = oManager.SearchSystems((string)this.oSearchNumberSLE.CurrentText, (string)this.oSearchNameSLE.CurrentText, "", "", 0, this.lSearchOnlyEditable, false);
        }
        else
        {
            result = oManager.SearchComponentsAndSystems((string)this.oSearchNumberSLE.CurrentText, (string)this.oSearchNameSLE.CurrentText, "", "", 0, this.lSearchOnlyEditable, false);
        }
        return result;
    }
}
