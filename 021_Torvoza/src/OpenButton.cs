using Vulcan;
using Vulcan.VO;

/// <summary>
/// The small "open" button beside a chooser field (the article core window's NKKN and tender group
/// fields): pressing it calls the owner's method its symbol names, as a VO button's hyperlabel does.
/// </summary>
public class OpenButton : PushButton
{
	public OpenButton(Window oOwner, __Usual nId, Point oPoint, __Symbol symMethod)
		: this(oOwner, nId, oPoint, symMethod, string.Empty)
	{
	}

	protected OpenButton(Window oOwner, __Usual nId, Point oPoint, __Symbol symMethod, string cCaption)
		: base(oOwner, nId, oPoint, new Dimension(20, 20), cCaption)
	{
		this.HyperLabel = new HyperLabel(symMethod, cCaption);
	}
}
