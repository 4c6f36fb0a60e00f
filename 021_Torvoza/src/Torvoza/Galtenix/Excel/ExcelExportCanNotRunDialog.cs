using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// The notice DynamicGuiData2ExcelWizard shows over its hidden pages when its exporter cannot run (no structure
	/// levels or function number columns to join on): new ExcelExportCanNotRunDialog(wizard), Origin, OwnerAlignment,
	/// Show. Held nowhere; its VO Init is lost: it says so in the words of the "No levels defined" box of
	/// ArticleLevelTopItem, with OK to close it.
	/// </summary>
	public class ExcelExportCanNotRunDialog : DialogWindow
	{
		public ExcelExportCanNotRunDialog(Window oOwner) : base(__Usual.op_Implicit(oOwner))
		{
			new FixedText(this, -1, new Point(20, 80), new Dimension(400, 20), "No levels defined");
			new FixedText(this, -1, new Point(20, 55), new Dimension(400, 20), "System administrator needs to define article levels");
			PushButton oOKButton = new PushButton(this, 1, new Point(20, 20), new Dimension(80, 20));
			oOKButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Usual OK(params __Usual[] args)
		{
			EndDialog(1);
			return __Usual._NIL;
		}
	}
}
