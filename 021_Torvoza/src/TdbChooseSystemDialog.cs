/// <summary>
/// Dialog whose search lists only systems, passing the base dialog's number text, name text and
/// editable-only flag to the project's TdbManager.
/// </summary>
public class TdbChooseSystemDialog : TdbAbstractChooseComponentOrSystemDialog
{
    public TdbChooseSystemDialog(params Vulcan.__Usual[] args) : base(args) { }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override Vulcan.__Array DoSearch(params Vulcan.__Usual[] a)
    {
        Vulcan.__Array result;
        Torvoza.Galtenix.Classes.TdbManager oManager = (Torvoza.Galtenix.Classes.TdbManager)oProject.TdbManager;
        // The remaining filters are fixed: two empty strings, zero and false.
        result = oManager.SearchSystems((string)this.oSearchNumberSLE.CurrentText, (string)this.oSearchNameSLE.CurrentText, "", "", 0, this.lSearchOnlyEditable, false);
        return result;
    }
}
