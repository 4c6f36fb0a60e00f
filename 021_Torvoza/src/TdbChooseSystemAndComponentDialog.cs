/// <summary>
/// Search dialog whose scope combo box selects whether components, systems or both are searched.
/// </summary>
public class TdbChooseSystemAndComponentDialog : TdbAbstractChooseComponentOrSystemDialog
{
    public TdbChooseSystemAndComponentDialog(params Vulcan.__Usual[] args) : base(args) { }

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
