using Vo.ProjectLibrary;
using Vulcan;

public class TdbNewStandardComponentDetailDialog : TdbStandardComponentDetailWindow
{
	public TdbNewStandardComponentDetailDialog(params Vulcan.__Usual[] args) : base(args) { }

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
