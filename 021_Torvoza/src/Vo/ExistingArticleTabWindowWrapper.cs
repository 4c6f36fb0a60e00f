using Vulcan;
using Vo;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;

namespace Vo
{
	public class ExistingArticleTabWindowWrapper : ResizableDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oExistingArticle, lNew), as the room's article quantity window (a new existing
		/// article for an occurrence) and the occurrence list (an existing one) make it: the article's tab window
		/// loaded with it, a new one marked changed so that OK saves it, over OK and Cancel.
		/// </summary>
		public ExistingArticleTabWindowWrapper(params Vulcan.__Usual[] args) : base(args)
		{
			this.Caption = Languages.Language.GetLang("LANG_EXISTING_EQUIPMENT");
			this.Size = new Dimension(620, 560);
			oWin = new ExistingArticleTabWindow(this, args[1]);
			oWin.Origin = new Point(0, 40);
			oWin.Size = new Dimension(600, 480);
			oWin.Load(args[2], true);
			if ((bool)args[3])
			{
				oWin.ForceChanged = true;
			}
			oWin.Show();
			PushButton oOkButton = new PushButton(this, 1, new Point(420, 10), new Dimension(80, 24));
			oOkButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
			oOkButton.Show();
			PushButton oCancelButton = new PushButton(this, 2, new Point(510, 10), new Dimension(80, 24));
			oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
			oCancelButton.Show();
		}

		protected ExistingArticleTabWindow oWin;

		public virtual __Usual Cancel(params __Usual[] args)
		{
			EndDialog((__Usual)0);
			return __Usual._NIL;
		}

		public virtual __Usual OK(params __Usual[] args)
		{
			DbItemTabWindow ablespenn = oWin;
			// Saves before EndDialog(1), so the dialog result 1 follows a save.
			ablespenn.Save();
			EndDialog((__Usual)1);
			return __Usual._NIL;
		}

		public override __Usual QueryClose(params __Usual[] args)
		{
			return oWin.QueryClose();
		}

		public virtual bool Save(params __Usual[] args)
		{
			// Uses SaveAll on the tab window, which differs from the Save call made by OK.
			return oWin.SaveAll();
		}
	}
}
