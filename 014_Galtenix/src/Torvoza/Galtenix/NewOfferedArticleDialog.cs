/*
 * Provides a modal dialog that edits an offered article in place. The caller passes the offered
 * article, and the container binds the form fields straight to that object. ChoosePlannedArticle
 * writes the chosen planned article to the object at once. OK then saves the bound fields into it,
 * and the caller reads the result through OfferedArticle or keeps its own reference. Cancel saves
 * no bindings, but a planned article chosen earlier stays written to the object.
 */
namespace Torvoza.Galtenix
{
using Classes;
using Library;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Language;
using global::Frontend.Controls.WPF;

public class NewOfferedArticleDialog : Vulcan.VO.DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oOfferedArticle) as the new-occurrence dialog and the part-of list make it: the
	/// planned article (chosen through ChoosePlannedArticle, cleared through ClearChoosePlannedArticle) and the
	/// offered article's own fields (those the detail page's Paste copies), bound to the article the caller passes,
	/// and the OK and Cancel buttons; OK writes them to it.
	/// </summary>
	public NewOfferedArticleDialog(params Vulcan.__Usual[] args) : base(args)
	{
		// Reads args[1] as the project and args[2] as the offered article. A caller with fewer
		// arguments fails with an index error before the form is built.
		this.oProject = (Classes.Project)Vulcan.__Usual.ToObject(args[1]);
		this.Caption = Languages.Language.GetLang("LANG_OFFERED_ARTICLE");
		this.oContainer = new GUIElementDBItemContainer();
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		// The string is the name of the method the button calls. The article number therefore
		// changes only through ChoosePlannedArticle.
		this.oArticleButton = new GUIElementButton("ChoosePlannedArticle", 1);
		// The binding is read-only, so ChoosePlannedArticle sets the button text itself after a
		// choice.
		oDrawer.Add(Languages.Language.GetLang("LANG_ARTICLE_NO") + ":", this.oContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(this.oArticleButton), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("TENDERARTICLENUMBER")));
		oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("MODELNO")));
		oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("NAME")));
		oDrawer.Add(Languages.Language.GetLang("LANG_MODEL") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("MODELNAME")));
		oDrawer.Add(Languages.Language.GetLang("LANG_MANUFACTURE") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText()), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("FABRICATE")));
		// The price is bound to the numeric control's VALUE, not TEXTVALUE like the text fields,
		// and uses the library's price field spec.
		oDrawer.Add(Languages.Language.GetLang("LANG_UNIT_PRICE") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementNumeric(Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, new Vo.Library.priceFieldSpec())), new Vulcan.__Symbol("VALUE"), new Vulcan.__Symbol("PRICE")));
		// The currency list comes from the project's application data, so the choices depend on
		// the project passed in args[1].
		oDrawer.Add(Languages.Language.GetLang("LANG_CURRENCY") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementComboBox(this.oProject.VOAppData.Currencies, 4)), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("CURRENCY")));
		oDrawer.Add(Languages.Language.GetLang("LANG_COMMENT") + ":", this.oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementMultiLine(new Vulcan.__Array(new Vulcan.__Usual[] { 140, 4 }), 2)), new Vulcan.__Symbol("TEXTVALUE"), new Vulcan.__Symbol("COMMENT")));
		// Drawing starts at x 10, with y set to the canvas height minus 10. For a canvas 300 high,
		// y is 290.
		oDrawer.Draw(this, new Point(10, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Height") - 10));
		// The item is the caller's own object. It is set only after every binding is registered
		// with the container.
		this.oContainer.Item = (Classes.OfferedArticle)Vulcan.__Usual.ToObject(args[2]);
		new OKCancelButtonDrawer(this);
	}

	#region Fields....
	protected Classes.Project oProject;
	protected GUIElementDBItemContainer oContainer;
	protected GUIElementButton oArticleButton;
	#endregion

    public virtual void Cancel(params Vulcan.__Usual[] a)
    {
		this.EndDialog(0);
    }

    public virtual void ChoosePlannedArticle(params Vulcan.__Usual[] a)
    {
		// The filter string limits the choice to articles with article_permission 2 or lower. The
		// false argument is passed through as shown.
		ArticleChooseDialog oChooseDialog = new ArticleChooseDialog(this, this.oProject, false, @"article_permission <= 2");
		this.Pointer = new Pointer(6);
		oChooseDialog.Show(3);
		this.Pointer = new Pointer(5);

		// A result of 1 means the user confirmed a choice. Any other result leaves the item and
		// the button as they were.
		if (oChooseDialog.Result == 1)
		{
			Classes.OfferedArticle oOfferedArticle;
			Classes.Article oArticle = (Classes.Article)oChooseDialog.ChoosenItem;
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oArticle)))
			{
				// ArticleId and the tender article are written to the item directly, not through
				// the bindings. They stay set even if the user later cancels.
				oOfferedArticle=(Classes.OfferedArticle)this.oContainer.Item;
				oOfferedArticle.ArticleId = oArticle.ID;
				// The tender article is rebuilt from the chosen ID so it always matches ArticleId.
				oOfferedArticle.TenderArticel = new Classes.TenderArticle(this.oProject, oArticle.ID, (Classes.Tender)null, true);
				this.oArticleButton.Control.TextValue = oArticle.ArticleNumber;
			}
		}
		this.Pointer = new Pointer(6);
    }

    public virtual void ClearChoosePlannedArticle(params Vulcan.__Usual[] a)
    {
		// Only the button's control is reset, to value 0 and empty text. The item's ArticleId and
		// TenderArticel are not touched here.
		this.oArticleButton.Control.Value = 0;
		this.oArticleButton.Control.TextValue = "";
    }
	
	#region Accesses/Assigns....
	public virtual OfferedArticle OfferedArticle
	{
		get
		{
			// Returns the same object the caller passed in args[2], not a copy.
			return (Classes.OfferedArticle)this.oContainer.Item;
		}
	}
	#endregion

    public virtual void OK(params Vulcan.__Usual[] a)
    {
		// The bound fields are saved before EndDialog(1) so the caller sees the edits once it
		// finds Result equal to 1.
		this.oContainer._SaveBindings();
		this.EndDialog(1);
    }

} // NewOfferedArticleDialog

} // Torvoza.Galtenix
