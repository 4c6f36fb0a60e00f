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
		public ExistingArticleTabWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected ExistingEquipmentDetailDialog oDetailWin;
		protected PictureAndDocumentsTabPage oPicWin;

		public virtual bool ForceChanged
		{
			// Write-only; the flag goes straight to the detail dialog.
			set { oDetailWin.HasChanged = value; }
		}
	}
}
