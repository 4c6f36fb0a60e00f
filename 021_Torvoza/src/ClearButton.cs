using Vulcan;
using Vulcan.VO;

/// <summary>
/// The small "clear" button beside a chooser field (the article core window's NKKN and tender group
/// fields): pressing it calls the owner's method its symbol names, as a VO button's hyperlabel does.
/// </summary>
public class ClearButton : PushButton
{
	public ClearButton(Window oOwner, __Usual nId, Point oPoint, __Symbol symMethod)
		: base(oOwner, nId, oPoint, new Dimension(20, 20), "X")
	{
		this.HyperLabel = new HyperLabel(symMethod, "X");
	}
}
