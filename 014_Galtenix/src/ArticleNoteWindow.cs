/*
 * Note editor for an article: assigning Article loads its note into the edit control, and Save
 * writes edited text back and persists the article.
 */
using YellowLabelWindow = Vo.Library.YellowLabelWindow;
public partial class ArticleNoteWindow : YellowLabelWindow
{
	public ArticleNoteWindow(params Vulcan.__Usual[] args) : base(args) { }

    protected Torvoza.Galtenix.Classes.Article oArticle;

    public virtual Torvoza.Galtenix.Classes.Article Article
    {
        set
        {
            this.oArticle = value;
            ((Vulcan.VO.Edit)this.oMLE).TextValue = value.Note;
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override Vulcan.__Usual Save(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual retval;
        // When the text is unchanged, the note write and the article save are skipped and Save
        // returns false.
        if (this.lEditChanged)
        {
            this.oArticle.Note = ((Vulcan.VO.Edit)this.oMLE).TextValue;
            this.oArticle.Save();
            retval = true;
        }
        else
        {
            retval = false;
        }
        return retval;
    }
}
