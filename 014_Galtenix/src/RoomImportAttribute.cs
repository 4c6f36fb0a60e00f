/*
 * Import column that reads a room function number and assigns the item to that room's occurrence
 * of its article. It uses the article already placed on the item by the linked article column. The
 * pair is found with a query on article_occurrence, which yields the quantity id.
 */
using Vulcan;
using VulcanRTFuncs;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Codeblock = Vulcan.Codeblock;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Language = Torvoza.Galtenix.Language;

public class RoomImportAttribute : Torvoza.Galtenix.Classes.SimpleImportAttribute
{
	/// <summary>
	/// The article column of the same row; its validity and its cell decide what this column does.
	/// </summary>
	protected ArticleImportAttribute oArticleAttrib;

	// VO's Init(name, project, item attribute): the room function number column (text), checked together
	// with the item number column it belongs to.
	public RoomImportAttribute(string cName, Project oProject, ArticleImportAttribute oArticleAttrib) : base(cName, new Symbol("ROOM"), "C", oProject)
	{
		this.oArticleAttrib = oArticleAttrib;
	}

 public sealed override bool CheckIfDataColumnIsValid()
 {
	bool retval = false;

 	// The base check always runs; a bad article column then forces false and marks that column in
 	// error, even when the room column itself is fine.
 	retval = base.CheckIfDataColumnIsValid();

	if (!oArticleAttrib.IncludeInImport || !oArticleAttrib.CheckIfDataColumnIsValid())
	{
		oArticleAttrib.MarkError();
		retval = false;
	}

	return retval;
 }

 protected override bool DoImportData(DBItem oItem, Usual uValue, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUType, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUName, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUPrefix)
 {
	string cFuncNo = "";
	cFuncNo = Library.Functions.FromExcelToString(uValue);

	// An empty cell does nothing and counts as success.
	if (!VulcanRTFuncs.Functions.Empty(cFuncNo))
	{
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "EXISTINGARTICLE"))
		{
			Library.Functions.DebugOutput("ERROR - item is not existing article", Vulcan.__Usual.op_Implicit(oItem));
			return false;
		}


		SQLQuery oQuery;
		Article oArticle;
		Room oRoom;

		ExistingArticle oEA = (ExistingArticle) oItem;

		oArticle = oEA.Article;
		if (VulcanRTFuncs.Functions.Empty(oArticle))
		{
			// A filled article cell means the article column has already logged not found; logging
			// here only when it is empty avoids a double error.
			if (VulcanRTFuncs.Functions.Empty(CurrentDataRow[oArticleAttrib.DataColInRow]))
			{
				oLogger.LogErrCol(this, Language.Language.GetLang("LANG_ARTICLE_NOT_FOUND"));
			}

			return true;
		}

        oRoom = new Room(0, oProject, null, false);

		if (!oRoom.LoadFromFuncNo(cFuncNo))
		{
			oLogger.LogErrCol(this, Language.Language.GetLang("LANG_ROOM_NOT_FOUND") + ": " + cFuncNo);
			return true;
		}

		oQuery = new SQLQuery
		(
			oProject.Connection,
                "SELECT room_id, room_func_no, Name, net, gross, priority, quantity_id, article_id, Status " +
                    "FROM article_occurence('room', ?) ao " +
                     "WHERE article_id = ? ORDER BY article_func_no",
			new Array((Usual) oRoom.ID, (Usual) oArticle.ID),
			false
		);
		if (!oQuery.Success)
		{
			oQuery.Close();
			return false;
		}

		// With several matching rows a warning is logged and the first row from the query is used;
		// with none an error is logged and the room stays unset.
		if (oQuery.RowCount != 1)
		{
			if (oQuery.RowCount > 1)
			{
				oLogger.LogWarning(
                    Language.Language.GetLang("LANG_COL") + ": " + cDataCol + " " +
					Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_MULTIPLE_OPTIONS_FOR_EXISTING_QUANTITY_OCCURRENCE_CHOSE_RANDOM"),
					new Array(oArticle.ArticleNumber, cFuncNo)));
			}
			else
			{
				oLogger.LogErrCol(this,
					Library.Functions.StringMergeArray(
                    Language.Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE"),
					new Array(oArticle.ArticleNumber, cFuncNo)));
				oQuery.Close();
				return true;
			}
		}

		// A negative net amount is only a warning; the room is still assigned.
		if (Library.Functions.FromDBToInt(oQuery.FieldGetByName("net")) < 0)
		{
			oLogger.LogWarning(Language.Language.GetLang("LANG_COL") + ": " + cDataCol + " " +
				Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_NEGATIVE_NET_QUANTITY_IN_OCCURRENCE"), new Array(oArticle.ArticleNumber, cFuncNo)));
		}

		oEA.AssignRoom(oRoom.ID, (int) (oQuery.FieldGetByName("quantity_id")));
		oQuery.Close();
	}
	return true;
 }
}
