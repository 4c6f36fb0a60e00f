namespace Torvoza.Galtenix
{
using Classes;
using Library;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Language;
using global::Frontend.Controls.WPF;

/// <summary>
/// Edits the offered article held by oContainer; the caller reads it back through OfferedArticle
/// after a result of 1.
/// </summary>
public class NewOfferedArticleDialog : Vulcan.VO.DialogWindow
{
	public NewOfferedArticleDialog(params Vulcan.__Usual[] args) : base(args) { }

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
		// Only articles with article_permission of 2 or less are offered for choosing.
		ArticleChooseDialog oChooseDialog = new ArticleChooseDialog(this, this.oProject, false, @"article_permission <= 2");
		this.Pointer = new Pointer(6);
		oChooseDialog.Show(3);
		this.Pointer = new Pointer(5);

		if (oChooseDialog.Result == 1)
		{
			Classes.OfferedArticle oOfferedArticle;
			Classes.Article oArticle = (Classes.Article)oChooseDialog.ChoosenItem;
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oArticle)))
			{
				oOfferedArticle=(Classes.OfferedArticle)this.oContainer.Item;
				oOfferedArticle.ArticleId = oArticle.ID;
				// The tender article is rebuilt from the chosen ID so it always matches ArticleId.
				oOfferedArticle.TenderArticel = new Classes.TenderArticle(this.oProject, oArticle.ID, (Classes.Tender)null, true);
				this.oArticleButton.Control.TextValue = oArticle.ArticleNumber;
			}
		}
		this.Pointer = new Pointer(6);
    }

    /// <summary>
    /// Clears only the button display; the ArticleID already written to the offered article stays
    /// set.
    /// </summary>
    public virtual void ClearChoosePlannedArticle(params Vulcan.__Usual[] a)
    {
		this.oArticleButton.Control.Value = 0;
		this.oArticleButton.Control.TextValue = "";
    }
	
	#region Accesses/Assigns....
	public virtual OfferedArticle OfferedArticle
	{
		get
		{
			Classes.OfferedArticle oOffAr=(Classes.OfferedArticle)this.oContainer.Item;
			return oOffAr;
		}
	}
	#endregion

    public virtual void OK(params Vulcan.__Usual[] a)
    {
		// Bindings are saved before ending with 1, so edits made in the form reach the container
		// item the caller reads.
		this.oContainer._SaveBindings();
		this.EndDialog(1);
    }

} // NewOfferedArticleDialog

} // Torvoza.Galtenix
