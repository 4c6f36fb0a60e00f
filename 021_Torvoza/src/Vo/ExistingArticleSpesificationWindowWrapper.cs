using Vulcan;
using Vo;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Languages;

namespace Vo
{
	public class ExistingArticleSpesificationWindowWrapper : ResizableDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oListWindow, oDetailDialog), as the existing equipment detail page's
		/// EditExistingArticleSpec makes it: the existing article's specification window (told of the detail page,
		/// whose spec status it reloads on closing) over OK and Cancel; Load loads it.
		/// </summary>
		public ExistingArticleSpesificationWindowWrapper(params Vulcan.__Usual[] args) : base(args)
		{
			this.Size = new Dimension(820, 620);
			oWin = new ExistingArticleSpesificationWindow(this, args[1], args[2], args[3]);
			oWin.Origin = new Point(0, 40);
			oWin.Size = new Dimension(800, 540);
			oWin.Show();
			PushButton oOkButton = new PushButton(this, 1, new Point(620, 10), new Dimension(80, 24));
			oOkButton.HyperLabel = new HyperLabel(new __Symbol("OK"), Language.GetLang("LANG_OK"));
			oOkButton.Show();
			PushButton oCancelButton = new PushButton(this, 2, new Point(710, 10), new Dimension(80, 24));
			oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Language.GetLang("LANG_CANCEL"));
			oCancelButton.Show();
		}

		protected ExistingArticleSpesificationWindow oWin;

		#region Virtual methods

		/// <summary>
		/// Ends with 0 and saves nothing; OK saves first and ends with 1.
		/// </summary>
		public virtual __Usual Cancel(params __Usual[] args)
		{
			EndDialog((__Usual)0);
			return __Usual._NIL;
		}

		public virtual __Usual OK(params __Usual[] args)
		{
			oWin.Save();
			EndDialog((__Usual)1);
			return __Usual._NIL;
		}

		#endregion       

		public virtual bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload)
		{
			ExistingArticle aArticle = (ExistingArticle)oItem;

			// Caption pattern "<label>: Name - Model (Number - ArticleName)"; " - Model" is
			// dropped when Model is empty, e.g. "<label>: Chair (A12 - Seat)". Article must not be
			// null.
			this.Caption = (__Usual)(Language.GetLang("LANG_EXISTING_EQUIPMENT") + ": " + aArticle.Name +
				(!Functions.Empty((__Usual)aArticle.Model) ? " - " + aArticle.Model : "") +
				" (" + aArticle.Article.ArticleNumber + " - " + aArticle.Article.Name + ")");
           	return oWin.Load(oItem, lSavingFirst, lForceReload);
		}
	}
}
