using System.Resources;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Library = Torvoza.Galtenix.Library;
using GaltenixClasses = Torvoza.Galtenix.Classes;

/// <summary>
/// Maps a room number from a spreadsheet column onto an existing equipment item, picking the
/// quantity occurrence of that item's article in the named room. Depends on the paired article
/// column, held in oArticleAttrib.
/// </summary>
public class RoomImportAttribute:SimpleImportAttribute
{
    protected ArticleImportAttribute oArticleAttrib;

    /// <summary>
    /// A room column is valid only if the article column is also included and valid. Otherwise the
    /// article column is marked as the one in error.
    /// </summary>
    public sealed override bool CheckIfDataColumnIsValid()
    {
        bool lValid = false;

        lValid = base.CheckIfDataColumnIsValid();

        if (!this.oArticleAttrib.IncludeInImport || !this.oArticleAttrib.CheckIfDataColumnIsValid())
        {
            this.oArticleAttrib.MarkError();
            lValid = false;
        }

        return lValid;
    }


    /// <summary>
    /// Returns false only for hard failures: the item is not an existing article, or the query
    /// fails. Lookup misses are logged against the column and return true, so the import goes on.
    /// </summary>
    protected override bool DoImportData(DBItem oItem, Vulcan.__Usual uValue, [DefaultParameterValue(null)] string cUType, [DefaultParameterValue(null)] string cUName, [DefaultParameterValue(null)] string cUPrefix)
    {
        string cRoomNo = "";

        cRoomNo = Library.Functions.FromExcelToString(uValue);

        // An empty room cell is skipped and counts as success.
        if (!VulcanRTFuncs.Functions.Empty(cRoomNo))
        {
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "EXISTINGARTICLE"))
            {
                Library.Functions.DebugOutput("ERROR - item is not existing article", oItem);
                return false;
            }

            Article oArticle;
            Room oRoom;

            ExistingArticle oExistingArticle = (ExistingArticle)oItem;

            oArticle = oExistingArticle.Article;

            // Without an article there is nothing to match. The error is logged only if the
            // article cell itself was empty. A filled cell that did not resolve is taken to be
            // reported by the article column.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oArticle)))
            {
                // DataColInRow is 1-based, while the row array index is 0-based.
                if (VulcanRTFuncs.Functions.Empty(this.CurrentDataRow.__GetElement(((ImportAttribute)this.oArticleAttrib).DataColInRow - 1)))
                {
                    this.oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_ARTICLE_NOT_FOUND"));
                }

                return true;
            }

            oRoom = new Room(0, this.oProject);

            if (!oRoom.LoadFromFuncNo(cRoomNo))
            {
                this.oLogger.LogErrCol(this, ((string)Languages.Language.GetLang("LANG_ROOM_NOT_FOUND")) + ": " + cRoomNo);
                return true;
            }

            Vo.Library.SQLQuery qArticleSearch;

            qArticleSearch = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT room_id, room_func_no, Name, net, gross, priority, quantity_id, article_id, Status FROM article_occurence('room', ?) ao WHERE article_id = ? ORDER BY article_func_no", new Vulcan.__Array(oRoom.ID, oArticle.ID), false);

            if (!qArticleSearch.Success)
            {
                qArticleSearch.Close();
                return false;
            }

            // More than one match falls through and uses the first row, ordered by
            // article_func_no, after a warning. Zero matches logs an error and skips the
            // assignment.
            if (qArticleSearch.RowCount != 1)
            {
                if (qArticleSearch.RowCount > 1)
                {
                    this.oLogger.LogWarning(((string)Languages.Language.GetLang("LANG_COL")) + ": " + this.cDataCol + " " + ((string)Library.Functions.StringMergeArray(Languages.Language.GetLang("LANG_MULTIPLE_OPTIONS_FOR_EXISTING_QUANTITY_OCCURRENCE_CHOSE_RANDOM"), new Vulcan.__Array(oArticle.ArticleNumber, cRoomNo))));
                }
                else
                {
                    this.oLogger.LogErrCol(this, (string)Library.Functions.StringMergeArray(Languages.Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE"), new Vulcan.__Array(oArticle.ArticleNumber, cRoomNo)));
                    return true;
                }
            }

            // A negative net quantity still gets assigned, with a warning only.
            if (Library.Functions.FromDBToInt(qArticleSearch.FieldGetByName("net")) < 0)
            {
                this.oLogger.LogWarning(((string)Languages.Language.GetLang("LANG_COL")) + ": " + this.cDataCol + " " + ((string)Library.Functions.StringMergeArray(Languages.Language.GetLang("LANG_NEGATIVE_NET_QUANTITY_IN_OCCURRENCE"), new Vulcan.__Array(oArticle.ArticleNumber, cRoomNo))));
            }

            oExistingArticle.AssignRoom(oRoom.ID, (int)qArticleSearch.FieldGetByName("quantity_id"));

            qArticleSearch.Close();
        }

        return true;
    }
}
