/*
 * Imports an article reference from a spreadsheet cell: the cell's text is taken as an article
 * function number, the project's article with that number is loaded, and the article is put into
 * the item's variable named by symAssign.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleImportAttribute : SimpleImportAttribute
{
	protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
	{
		bool lRetVal;
		string cFuncNo = "";
		cFuncNo = Library.Functions.FromExcelToString(uValue);
		if(Empty(cFuncNo))
		{
			return true;
		}
		var oArticle = new Article(0, this.oProject, null, false);
		// An unknown number is logged as a column error but still returns true, leaving the item
		// unchanged.
		if(!oArticle.LoadFromFuncNo(cFuncNo))
		{
			this.oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_ARTICLE_NOT_FOUND") + ": " + cFuncNo);
			return true;
		}

		IVarPut(oItem, (string) symAssign, __Usual.op_Implicit(oArticle));

		lRetVal = true;
		return lRetVal;
	}
}
