using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using ExistingEquipmentDetailDialog = Torvoza.Galtenix.ExistingEquipmentDetailDialog;

namespace Vo
{
	/// <summary>
	/// This Window is used to display tabs.
	/// </summary>
	public class ExistingArticleTabWindow : DBItemTabInListWindow 
	{
		/// <summary>
		/// VO's Init(oOwner, oProject), as ExistingArticleTabWindowWrapper makes it: the existing article's detail page
		/// (DETAIL, the fields ExistingEquipmentDetailDialog draws) and its pictures and documents (PICTURES) in the tab
		/// control Load and Save go through.
		/// </summary>
		public ExistingArticleTabWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
			// In an existing equipment list its owner is that list, which Notify tells of saves; in the wrapper there is none.
			oListWindow = __Usual.ToObject(args[0]) as ListAndTabWindow;
			oTabControl = new Vo.Library.MyTabControl(this, -1, new Point(0, 0), new Dimension(600, 600));
			oDetailWin = new ExistingEquipmentDetailDialog(this, __Usual.op_Implicit(oProject));
			oTabControl.AppendTab(new __Symbol("DETAIL"), Languages.Language.GetLang("LANG_DETAILS"), oDetailWin, 0);
			oPicWin = new PictureAndDocumentsTabPage(this, __Usual.op_Implicit(oProject));
			oTabControl.AppendTab(new __Symbol("PICTURES"), Languages.Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"), oPicWin, 0);
			oTabControl.SelectTab(new __Symbol("DETAIL"));
		}

		protected ExistingEquipmentDetailDialog oDetailWin;
		protected PictureAndDocumentsTabPage oPicWin;

		public virtual bool ForceChanged
		{
			// Write-only; the flag goes straight to the detail dialog.
			set { oDetailWin.HasChanged = value; }
		}
	}
}
