using Vo.ProjectLibrary;
using Vulcan;

public class TdbNewStandardComponentDetailDialog : TdbStandardComponentDetailWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oItem) as TdbListWindow makes it for a standard component made from a unique
	/// one: the standard component's fields (TdbStandardComponentDetailWindow) showing the given item, and the OK
	/// and Cancel buttons its OK and Cancel answer.
	/// </summary>
	public TdbNewStandardComponentDetailDialog(params Vulcan.__Usual[] args) : base(args)
	{
		Load((Torvoza.Galtenix.Classes.DBRecord)__Usual.ToObject(args[2]), true);
		new OKCancelButtonDrawer(this);
	}

    /// <summary>
    /// Clears lHasChanged first so the close does not ask to save the discarded edits.
    /// </summary>
    public virtual void Cancel(params __Usual[] a)
    {

        this.lHasChanged = false;
        this.EndDialog(0);

    }

    public virtual void OK(params __Usual[] a)
    {

        // Returns 1 even if Save fails.
        this.Save();
        this.EndDialog(1);

    }
}
