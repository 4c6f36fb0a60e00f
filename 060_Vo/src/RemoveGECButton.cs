using Vulcan;
using Vulcan.VO;

/// <summary>
/// A push button that only adds a GroupElementCache reference; GUIElementRemoveButton.Draw sets it
/// right after showing the button.
/// </summary>
public class RemoveGECButton : PushButton
{
	public RemoveGECButton(params Vulcan.__Usual[] args) : base(args) { }
    protected Torvoza.Galtenix.Classes.GroupElementCache oGEC;

    public virtual Torvoza.Galtenix.Classes.GroupElementCache GroupElementCache
    {
        get
        {
            Torvoza.Galtenix.Classes.GroupElementCache oRes;
            oRes = oGEC;
            return oRes;
        }
        set
        {
            oGEC = value;
        }
    }
}
