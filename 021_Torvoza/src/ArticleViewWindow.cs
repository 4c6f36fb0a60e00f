using Vulcan;
using Vulcan.Internal;
using Vo.Library;

/// <summary>
/// The older article view window ProjectWindow.OpenOldArticleViewWindow opens (held nowhere; its VO Init,
/// which placed the panes, is lost): a split window that, like PurchaseViewWindow, tells its owner on
/// closing that the view is no longer open, so the next open creates it again.
/// </summary>
public class ArticleViewWindow : FixedSplitWindow
{
	public ArticleViewWindow(params __Usual[] args) : base(args) { }

	[ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual QueryClose(params __Usual[] a)
	{
		VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(Owner), "ArticleViewIsActive", (__Usual)false);
		return (__Usual)true;
	}
}
