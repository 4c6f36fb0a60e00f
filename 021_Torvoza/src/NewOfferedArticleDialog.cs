/*
 * Edits an offered article held in oContainer. The user may pick a planned article from a chooser
 * limited to article_permission 2 or lower. That sets the item's ArticleID and tender article and
 * shows the article number on the button. OK saves the container bindings into the item and ends
 * with IDOK, Cancel ends with 0, and callers read the item through OfferedArticle.
 */
using Vulcan;
using Vo.ProjectLibrary;
using galtenix = Torvoza.Galtenix.Classes;
using Domain;
using VulcanRTFuncs;

public class NewOfferedArticleDialog : Vulcan.VO.DialogWindow
{
	public NewOfferedArticleDialog(params Vulcan.__Usual[] args) : base(args) { }

    protected galtenix.Project oProject;
    protected Vo.ProjectLibrary.GUIElementDBItemContainer oContainer;
    protected Vo.ProjectLibrary.GUIElementButton oArticleButton;

    public virtual void Cancel(params __Usual[] args) 
    {
        EndDialog(0);
    }
    
    public virtual void ChoosePlannedArticle(params __Usual[] args)
    {
        ArticleChooseDialog oDialog;
        galtenix.Article oArticle;
        galtenix.OfferedArticle oOfferedArticle;
        
        oDialog = new ArticleChooseDialog(this, oProject, false, "article_permission <= 2");
        // The normal cursor is shown while the modal chooser is open, and the wait cursor is
        // restored afterwards until the final reset.
        Library.Functions.ShowNormalCursor();
        oDialog.Show(3);
        Library.Functions.ShowWaitCursor();
    
        if(oDialog.Result == DX.IDOK)
        {
            oArticle = (galtenix.Article)oDialog.ChoosenItem;
            
            if(!Functions.Empty(__Usual.op_Implicit(oArticle)))
            {
                // The chosen article is written directly onto the container's item rather than
                // through bindings.
                oOfferedArticle = (galtenix.OfferedArticle)oContainer.Item;
                oOfferedArticle.ArticleID = oArticle.ID;
                oOfferedArticle.TenderArticel = new galtenix.TenderArticle(oProject, oArticle.ID, __Usual._NIL, true);
                
                
                oArticleButton.Control.TextValue = oArticle.ArticleNumber;
            }
        }
    
        Library.Functions.ShowNormalCursor();

    }


    /// <summary>
    /// Resets only the button's value and text. The item in oContainer is not changed here.
    /// </summary>
    public virtual void ClearChoosePlannedArticle(params __Usual[] args)
    {
        oArticleButton.Control.Value = 0;
        oArticleButton.Control.TextValue = "";
    }

    
    public virtual galtenix.OfferedArticle OfferedArticle // ONLY READ
    {
        get
        {
            return (galtenix.OfferedArticle)oContainer.Item;
        }
    }

    public virtual void OK(params __Usual[] args) 
    {
        oContainer._SaveBindings();

        EndDialog(DX.IDOK);
    }
}
