/*
 * Import column that reads an article number from a cell and stores the loaded article on the
 * item. An unknown number is logged against the column, and the row still goes on.
 */
using Vulcan;
using VulcanRTFuncs;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language;

public class ArticleImportAttribute : Torvoza.Galtenix.Classes.SimpleImportAttribute
{
 // VO's Init(name, symbol, project): the item number column, text like the other number columns.
 public ArticleImportAttribute(string cName, Symbol symAssign, Project oProject) : base(cName, symAssign, "C", oProject)
 {
 }

 protected override bool DoImportData(Torvoza.Galtenix.Classes.DBItem oItem, Usual uValue, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUType, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUName, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUPrefix)
 {
	Torvoza.Galtenix.Classes.Article oArticle;
	string cFuncNo = "";

	cFuncNo = Library.Functions.FromExcelToString(uValue);
	// An empty cell leaves the property untouched and counts as success.
	if (VulcanRTFuncs.Functions.Empty(cFuncNo))
	{
		return true;
	}

	oArticle = new Torvoza.Galtenix.Classes.Article(0, oProject, null, false);

	// Returning true after logging lets the other columns of the row still import. The room column
	// then sees no article and does not log again.
	if (!oArticle.LoadFromFuncNo(cFuncNo))
	{
		oLogger.LogErrCol(this, Language.Language.GetLang("LANG_ARTICLE_NOT_FOUND") + ": " + cFuncNo);
		return true;
	}

	// Writes the article to the item property named by this column's symbol (ARTICLE in the
	// existing-article importer).
	VulcanRTFuncs.Functions.IVarPut(oItem, (string) symAssign, Vulcan.__Usual.op_Implicit(oArticle));
    return true;
 }

}
