/*
 * Extends the NS3420 tab's save: after a successful base save, the user may be offered the chosen
 * NS code's truncated text as the new article name.
 */
using ArticleCoreWindow = Torvoza.Galtenix.ArticleCoreWindow;
using NS3420TabPage = Vo.ProjectLibrary.NS3420TabPage;
public partial class ArticleNS3420TabPage : NS3420TabPage
{
	public ArticleNS3420TabPage(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// This window's article name is compared and may be replaced, so it must be set before Save
    /// runs with a non-empty manager.
    /// </summary>
    protected ArticleCoreWindow oArticleWin;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool Save(params Vulcan.__Usual[] a)
    {
        bool retval;
        if (VulcanRTFuncs.Functions.Empty(this.oManager))
        {
            retval = true;
        }
        else if (base.Save())
        {
            // The prompt appears only when an NS code is chosen and its text differs from the
            // current name; declining still counts as a successful save.
            if (!VulcanRTFuncs.Functions.Empty(this.oManager.NSCode) &&
                !Library.Functions.StrEquals(this.oManager.TruncText, this.oArticleWin.GetArticleName()) &&
                Library.Functions.YesNoBox("Benytt som artikkelnavn",
                    "Ønsker du å erstatte navnet på artikkelen:\r\n" +
                    this.oArticleWin.GetArticleName() + "\r\n" +
                    "med den valgte NS koden:" + "\r\n" +
                    this.oManager.TruncText, this))
            {
                this.oArticleWin.SetArticleName(this.oManager.TruncText);
            }
            retval = true;
        }
        else
        {
            retval = false;
        }
        return retval;
    }
}
