/*
 * Runs a modal picker over the current project's existing equipment records. Search builds a
 * project-filtered query joined to rooms and articles and hands it to SearchManager, either as an
 * article-number lookup or as a free-text search. It wraps each row as an ExistingArticle and
 * fills the list window. Ok reads the list selection and ends with 1, or ends with 0 through
 * Cancel once the user agrees to leave with nothing chosen. Search and Ok share a flag so that
 * Enter in the search box does not also close the dialog.
 */
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Vo.Library;
using static Library.Functions;
using Pointer = Vulcan.VO.Pointer;

namespace Torvoza.Galtenix
{
///////////////////////////////////////////////////////////////////////////
// CLASS ExistingEquipmentSelectDialog
///////////////////////////////////////////////////////////////////////////

public class ExistingEquipmentSelectDialog : ResizableDialog
{
	public ExistingEquipmentSelectDialog(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// Set by Ok from the list selection and exposed through the ExistingArticle property once the
	/// dialog has ended.
	/// </summary>
	protected Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
	protected ExistingEquipmentSelectDialogListWin oListWin;
	protected Vo.Library.SearchSLE oSearchSLE;
	protected Project oProject;
	protected Torvoza.Galtenix.Classes.Article oArticle;
	protected global::Torvoza.Galtenix.Classes.Room oRoom;
	/// <summary>
	/// Set by Search when it gets a control argument and cleared by the next Ok, which then returns
	/// without closing.
	/// </summary>
	protected bool lEnterPressedOnSearch;
	////////////////////////////////////////////////////////////////////
	// METHOD Cancel
	////////////////////////////////////////////////////////////////////

	public virtual void Cancel(params __Usual[] args){

		this.EndDialog(0);

	}

	////////////////////////////////////////////////////////////////////
	// METHOD Search
	////////////////////////////////////////////////////////////////////

	public virtual __Usual Search(params __Usual[] args){
		__Usual uControl = args.Length>0?args[0]:__Usual._NIL;
		__Usual cArticleNo = args.Length>1?args[1]:__Usual._NIL;

		SQLQuery oQY;
		SearchManager oSrchMgr;
		string cSelectPart="";
		string cSearch = "";
		Classes.ExistingArticle oDBU;
		__Array aItems = new __Array(new __Usual[0]);
		oPointer = new Pointer(5);
		lEnterPressedOnSearch = !VulcanRTFuncs.Functions.Empty(uControl);
		cSearch = (string)oSearchSLE.TextValue;
		// StringMerge puts the quoted project number in place of %1, so project 42 gives "WHERE
		// project_id = '42' AND ", which leaves the WHERE clause ending in AND for the search
		// conditions.
		cSelectPart = global::Library.Functions.StringMerge("SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price " +
				" FROM article_existing_equipment e" +
				" LEFT JOIN room r ON e.room_id=r.id" +
				" LEFT JOIN article a USING (article_id) " +
				" WHERE project_id = %1 ", "'" + oProject.Number + "' AND ");
		oSrchMgr = new SearchManager();

		// With an article number, only rows without a room function number are kept and the lookup
		// runs on article_func_no in mode 2; otherwise the typed text is matched across the listed
		// columns in mode 0.
		if (!VulcanRTFuncs.Functions.Empty(cArticleNo)){
			cSelectPart += "room_func_no IS NULL AND ";
			oQY = oSrchMgr.GetSearch(cSelectPart, 2, new __Array(new __Usual[]{"article_func_no"}), (string)cArticleNo, "article_name", oProject, this, null);
		} else {	
			oQY = oSrchMgr.GetSearch(cSelectPart, 0, new __Array(new __Usual[] { "article_name", "current_level_1" , "registration_no", "status", "room_func_no", "arcitect_no", "article_func_no", "article_model", "manufacture", "supplier" }), cSearch, "article_name", oProject, this, null);
		}

		// An empty query leaves the list with its previous items.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQY))){
			oPointer = new Pointer(6);
			return __Usual._NIL;
		}

		while (!(oQY.EOF))
		{
			oDBU = new Classes.ExistingArticle(__Usual.op_Implicit(oProject), __Usual._NIL, __Usual.op_Implicit(oQY));
			VulcanRTFuncs.Functions.AAdd(aItems, __Usual.op_Implicit(oDBU));
			oQY.Skip(1);
		}
		oQY.Close();
		oListWin.Items = aItems;
		oPointer = new Pointer(6);

		// Focus goes to the list when there are hits so a row can be picked at once, otherwise
		// back to the search box.
		if (VulcanRTFuncs.Functions.ALen(aItems) != 0){
			oListWin.SetFocus();
		} else {	
			oSearchSLE.SetFocus();
		}

		return __Usual._NIL;

	}

	public virtual Classes.ExistingArticle ExistingArticle
	{
		get {
			return this.oExistingArticle;
		}
	}


	////////////////////////////////////////////////////////////////////
	// METHOD Ok
	////////////////////////////////////////////////////////////////////

	public virtual void Ok(params __Usual[] args){

		// The selection is read before the flag check, so the property reflects the current row
		// even when Ok returns early.
		oExistingArticle = (Classes.ExistingArticle)oListWin.GetSelectedDBRecord();

		if (lEnterPressedOnSearch) {
			lEnterPressedOnSearch = false;
			return;
		}
		
		// Answering no keeps the dialog open; answering yes ends it with 0 through Cancel.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oExistingArticle)))
		{
			if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_WARNING"), Language.Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"), this))
			{
				this.Cancel();
			}
		} else {
			EndDialog(1);
		}
	}
}

///////////////////////////////////////////////////////////////////////////
// CLASS ExistingEquipmentSelectDialogListWin
///////////////////////////////////////////////////////////////////////////

public class ExistingEquipmentSelectDialogListWin : DBRecordListWindow2
{
	////////////////////////////////////////////////////////////////////
	// METHOD OK
	////////////////////////////////////////////////////////////////////

	public virtual __Usual OK(params __Usual[] args){

		// Sends OK to the owning dialog, so a confirmation made in the list runs the dialog's Ok
		// logic.
		VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("OK"));

		return __Usual._NIL;

	}

}
}
