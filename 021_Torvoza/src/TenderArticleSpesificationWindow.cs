/*
 * The tabbed specification window of a tender article, used as a dialog. The constructor takes the
 * field data manager and the article type window cache from the project before drawing the tabs.
 * Load accepts a tender article or an offered article, resolving the latter to its tender article,
 * and titles the window. Destroy raises DialogClosingEvent before the base teardown. The open
 * methods hand the loaded article to the project's article manager.
 */
using Torvoza.Galtenix.Classes;
using System;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Language = Languages.Language;
using Functions = Library.Functions;
using System.Windows.Forms;
using Desktop.Common.Extensions;
using Desktop.Common.Dialogs.Legacy;
using static VulcanRTFuncs.Functions;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderArticleSpesificationWindow : DynamicTabWindow, IVulcanDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as TenderArticleSpecificationWindowStarter makes it: the data sheet's tabs of the
	/// article type cache over the whole canvas, loaded with the tender article's data (read only, for its tender).
	/// </summary>
	public TenderArticleSpesificationWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oFieldDataManager = new TenderArticleFieldDataManager(oProject);
		oWindowCache = oProject.ArticleTypeWindowCache;
		DrawDynamicTabDialog();
	}


	/// <summary>
	/// Set through DialogClosingEvent and raised from Destroy with 0.
	/// </summary>
	private EventHandler<int> eDialogClosingEvent;

	public override EventHandler<int> DialogClosingEvent { get => eDialogClosingEvent; set => eDialogClosingEvent = value; }
	public override void Focus() => SetFocus();

	public override unsafe IntPtr GetHandle() => (IntPtr)Handle();

	public override string GetCaption() => (string)Caption;

	[ClipperCallingConvention(new string[] { })]
	public override __Usual Destroy(params __Usual[] a)
	{
		if (eDialogClosingEvent != null)
		{
			// Raised before base.Destroy, so the listener runs while the window still exists.
			eDialogClosingEvent(this, 0);
		}
		var base_Destroy = base.Destroy();
		return base_Destroy;
	}

	public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
	{
		TenderArticle oTenderArticle = null;

		// The type is checked by class name.
		if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "TENDERARTICLE"))
		{
			oTenderArticle = (TenderArticle)oItem;
		}
		else if (IsInstanceOfUsual(__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))
		{
			OfferedArticle oOfferedArticle = (OfferedArticle)oItem;

			if (Empty(__Usual.op_Implicit(oOfferedArticle.TenderArticle)))
			{
				Functions.DebugOutput("Error: Loading with offered article, but this does not have an tender article");
				return false;
			}
			else
			{
				oTenderArticle = oOfferedArticle.TenderArticle;
			}
		}
		else if (!Empty(__Usual.op_Implicit(oItem)))
		{
			Functions.DebugOutput("ERROR: Trying to load an unknown object:", AsString(__Usual.op_Implicit(oItem)));
			return false;
		}
		// The base always receives the resolved tender article, never the offered article.
		bool area = base.Load(oTenderArticle, lSavingFirst, lForceReload);

		if (oTenderArticle != null)
		{
			// The caption is the localized label, " - ", then the article number and the name.
			Caption = Language.GetLang("LANG_TENDER_ARTICLE") + " - " + oTenderArticle.ArticleNumber + " " + oTenderArticle.Name;
		}
		return area;
	}


	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenPlannedArticle(params __Usual[] a)
	{
		ArticleManager oArtMan = (ArticleManager)oProject.ArticleManager;
		// Reads the item the tab dialog's field data manager holds, which is the tender article
		// Load resolved.
		TenderArticle oTenderArticle = (TenderArticle)this.oTabDialog.FieldDataManager.Item;

		// The window's ListWindow is passed along with the planned article.
		oArtMan.OpenArticle(oTenderArticle.PlannedArticle, this.ListWindow);
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void OpenTenderArticle(params __Usual[] a)
	{
		ArticleManager oArtMan = (ArticleManager)oProject.ArticleManager;
		TenderArticle oTenderArticle = (TenderArticle)this.oTabDialog.FieldDataManager.Item;

		oArtMan.OpenTenderArticle(oTenderArticle, this.ListWindow);
	}

}
