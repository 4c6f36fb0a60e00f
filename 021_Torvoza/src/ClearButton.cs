using Vulcan;
using Vulcan.VO;

/// <summary>
/// The small "clear" button beside a chooser field, the open button's sibling: it calls the owner's
/// method its symbol names.
/// </summary>
public class ClearButton : OpenButton
{
	public ClearButton(Window oOwner, __Usual nId, Point oPoint, __Symbol symMethod)
		: base(oOwner, nId, oPoint, symMethod, string.Empty)
	{
	}
}
