/*
 * Manages articles arranged in a level hierarchy stored in article_func_structure: it adds,
 * renames and deletes levels, moves articles between levels, assigns tender groups and opens
 * windows for articles, tender articles, offered articles and article logs. The tree-building
 * overrides share one cursor, oCurrentQuery. GetLevels or GetItems runs a query and leaves the
 * cursor on its first row, and the Get... accessors then read columns of whatever row the cursor
 * is on. So the matching query must run first: the level accessors (id, parent, no, name) fit
 * GetLevels rows, and the item accessors (article_id, level_id, article_func_no, name) fit
 * GetItems rows. Level names and offered-article statuses are read once and cached in fields.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using OfferedArticleSpesificationWindow = Torvoza.Galtenix.OfferedArticleSpesificationWindow;
#pragma warning disable 219

/// <summary>
/// Passes an ArticleAttributeBuilder to the base constructor, and later casts oAttributeBuilder
/// back to that type to reach budget groups and the purchase-data filter.
/// </summary>
public class ArticleManager : NewManager {
	/// <summary>
	/// Cache for LevelNames; it is filled on first read and queried again while it is still empty.
	/// </summary>
	protected Vulcan.__Array aLevelNames;
	/// <summary>
	/// Cache for OfferedArticleStatuses, guarded by lOfferedArticleStatusesRead rather than by
	/// emptiness.
	/// </summary>
	protected Vulcan.__Array aOfferedArticleStatuses;
	protected bool lOfferedArticleStatusesRead;
	private ArticleViewFilterManager oArticleViewFilterManager;
	
	public ArticleManager(Torvoza.Galtenix.Classes.Project oProject) : 
			base(oProject, ((Torvoza.Galtenix.Classes.AttributeBuilder)(new Torvoza.Galtenix.Classes.ArticleAttributeBuilder(oProject)))) {
		
		this.cReportSavedType = "Article";
		// One filter manager is created per article manager and exposed read-only through the
		// ArticleViewFilterManager property.
		this.oArticleViewFilterManager = ((ArticleViewFilterManager)(new ArticleViewFilterManager(oProject)));
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "cId" })]
	public virtual bool DeleteLevelFromDB(params Vulcan.__Usual[] a) {
		bool lResult = default(bool);
		Vulcan.__Usual cId = default(Vulcan.__Usual);
		if (a != null && a.Length > 0) {
			cId = a[0];
		}
		// A value whose Val is zero, such as "0" or non-numeric text, returns false without a
		// database call; "12" deletes rows with level_id 12.
		if ((VulcanRTFuncs.Functions.Val((string)cId) == 0)) {
			lResult = false;
		}
		else {
			// Removes only the structure row; articles pointing at the level are not touched here.
			// The result is the query's Success flag.
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "DELETE FROM article_func_structure WHERE level_id = ?", new Vulcan.__Array(new Vulcan.__Usual[] {
							cId}), Vulcan.__Usual._NIL);
			bool lSuccess = ((CSQLQuery)(oQuery)).Success;
			((CSQLQuery)(oQuery)).Close();
			lResult = lSuccess;
		}
		return lResult;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual Torvoza.Galtenix.Classes.LevelItem BuildLevelTree(params Vulcan.__Usual[] a) {
		Torvoza.Galtenix.Classes.LevelItem oResult = default(Torvoza.Galtenix.Classes.LevelItem);
		Torvoza.Galtenix.Classes.LevelItem oTopItem = (Torvoza.Galtenix.Classes.LevelItem)(new Torvoza.Galtenix.Classes.ArticleLevelTopItem(0, "", (Vulcan.__Usual.op_Implicit((this.oProject)))));
		if (!this._BuildLevelTree(((Torvoza.Galtenix.Classes.LevelItemFactory)(new Torvoza.Galtenix.Classes.ArticleLevelItemFactory((Vulcan.__Usual.op_Implicit((this.oProject))), (Domain.EquipmentListType)null))), new Vulcan.__Array(new Vulcan.__Usual[0]), oTopItem)) {
			oResult = null;
		}
		else {
			oResult = oTopItem;
		}
		return oResult;
	}
	
	public virtual ArticleViewFilterManager ArticleViewFilterManager {
		get {
			ArticleViewFilterManager oResult = oArticleViewFilterManager;
			return oResult;
		}
	}
	
	/// <summary>
	/// Reserves the id from the sequence before inserting, so the new id is known and can be
	/// returned; 0 means failure.
	/// </summary>
	public virtual int AddLevelToDB(string cParentItem, string cName, string cNumber) {
		// A parent whose Val is zero, such as "0" or empty text, is stored as an empty string,
		// which marks a top-level row.
		if ((VulcanRTFuncs.Functions.Val(cParentItem) == 0)) {
			cParentItem = "";
		}
		int nResult = default(int);
		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "SELECT nextval(?)", new Vulcan.__Array(new Vulcan.__Usual[] {
						"article_func_structure_id_seq"}), Vulcan.__Usual._NIL);
		if (((((CSQLQuery)(oQuery)).Success ? 1 : 0) == 0)) {
			((CSQLQuery)(oQuery)).Close();
			nResult = 0;
		}
		else {
			// FieldGet(1) reads the first and only column, the nextval result.
			int nNextVal = (Library.Functions.FromDBToInt(oQuery.FieldGet(1)));
			((CSQLQuery)(oQuery)).Close();
			oQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "INSERT INTO article_func_structure (level_id, no, name, parent) VALUES (?,?,?,?)", new Vulcan.__Array(new Vulcan.__Usual[] {
							nNextVal,
							cNumber,
							cName,
							cParentItem}), Vulcan.__Usual._NIL));
			if (((((CSQLQuery)(oQuery)).Success ? 1 : 0) == 0)) {
				((CSQLQuery)(oQuery)).Close();
				nResult = 0;
			}
			else {
				((CSQLQuery)(oQuery)).Close();
				// For example, nextval 57 followed by a successful insert returns 57. If the
				// insert fails, 0 is returned, and the sequence value is still consumed, as
				// PostgreSQL nextval does not roll back.
				nResult = nNextVal;
			}
		}
		return nResult;
	}
	
	public virtual Vulcan.__Array BudgetGroups {
		get {
			Vulcan.__Array aResult = ((Torvoza.Galtenix.Classes.ArticleAttributeBuilder)(object)(this.oAttributeBuilder)).BudgetGroups;
			return aResult;
		}
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override bool GetLevels(params Vulcan.__Usual[] a) {
		this.oCurrentQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "SELECT level_id as id, parent, no, name, article_level_depth(level_id) as depth FROM article_func_structure ORDER BY article_level_depth(level_id), parent, no", new Vulcan.__Array(new Vulcan.__Usual[] {
						((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Number})));
		if (((((CSQLQuery)(this.oCurrentQuery)).Success ? 1 : 0) == 0)) {
			((CSQLQuery)(this.oCurrentQuery)).Close();
			return false;
		}
		((CSQLQuery)(this.oCurrentQuery)).GoTop();
		return true;
	}
	
	/// <summary>
	/// Shows a tender-group picker and proceeds only when the dialog result is 1 and a non-empty
	/// group was chosen.
	/// </summary>
	public virtual void AssignTenderGroupToArticleLevel(int nArticleLevelID) {
		Vo.Library.SQLQuery oQuery = default(Vo.Library.SQLQuery);
		int nTenderID = default(int);
		Vo.ProjectLibrary.TenderGroupTreeDialog oTenderGroupTree = (Vo.ProjectLibrary.TenderGroupTreeDialog)(new Vo.ProjectLibrary.TenderGroupTreeDialog(((Vulcan.__Usual)(this.oProject.ShellWindow)), (Vulcan.__Usual.op_Implicit((this.oProject)))));
		((Vulcan.VO.DialogWindow)(oTenderGroupTree)).Show(3);
		if (!(((Vulcan.VO.DialogWindow)(oTenderGroupTree)).Result == 1)) {
			return;
		}
		Torvoza.Galtenix.Classes.TenderGroup oTenderGroup = oTenderGroupTree.TenderGroup;
		if ((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oTenderGroup)))))) {
			return;
		}
		nTenderID = ((DBRecord)(oTenderGroup)).ID;
		// Sets tender_id on articles in the level itself and on articles whose level
		// article_level_is_child matches against it. The level id is bound twice, once for each
		// placeholder. Success is not checked.
		oQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "UPDATE article SET tender_id=? WHERE level_id=? OR article_level_is_child(?,level_id)", new Vulcan.__Array(new Vulcan.__Usual[] {
						nTenderID,
						nArticleLevelID,
						nArticleLevelID}), false));
		((CSQLQuery)(oQuery)).Close();
		((Vulcan.VO.DialogWindow)(oTenderGroupTree)).Destroy(new Vulcan.__Usual[0]);
	}
	
	/// <summary>
	/// Passes reads and writes straight through to the ArticleAttributeBuilder.
	/// </summary>
	public virtual bool FilterPurchaseData {
		get {
			bool lResult = ((Torvoza.Galtenix.Classes.ArticleAttributeBuilder)(object)(this.oAttributeBuilder)).FilterPurchaseData;
			return lResult;
		}
		set {
			((Torvoza.Galtenix.Classes.ArticleAttributeBuilder)(object)(this.oAttributeBuilder)).FilterPurchaseData = value;
		}
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override Torvoza.Galtenix.Classes.SearchViewWindowResult GetAdvancedSearch(params Vulcan.__Usual[] a) {
		Torvoza.Galtenix.Classes.SearchViewWindowResult oResult = default(Torvoza.Galtenix.Classes.SearchViewWindowResult);
		ArticleSearchViewWindow oSearchWindow = (ArticleSearchViewWindow)(new ArticleSearchViewWindow(this.oProject.ShellWindow, Vulcan.__Usual.op_Implicit(this.oProject), false));
		oSearchWindow.Show(new Vulcan.__Usual[] {
					3});
		if ((((Vulcan.VO.DialogWindow)(oSearchWindow)).Result == 1)) {
			oResult = oSearchWindow.SearchBuilderResult;
		}
		else {
			oResult = null;
		}
		return oResult;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetItemFuncNo(params Vulcan.__Usual[] a) {
		return (Library.Functions.FromDBToString(this.oCurrentQuery.FieldGetByName("article_func_no")));
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override Vo.Library.TreeItemDesc GetLevelValue(params Vulcan.__Usual[] a) {
		Vo.Library.TreeItemDesc oResult = (Vo.Library.TreeItemDesc)(new Vo.Library.TreeItemDesc(new Vulcan.__Usual[] {
							1}));
		return oResult;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetItemId(params Vulcan.__Usual[] a) {
		// AsString then AllTrim turns numeric or padded column values into trimmed text ids.
		return (VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(this.oCurrentQuery.FieldGetByName("article_id")))).ToString();
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetItemParentLevelId(params Vulcan.__Usual[] a) {
		// The article's level_id is the link between an item node and the level node with the same
		// GetLevelId text.
		return (VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(this.oCurrentQuery.FieldGetByName("level_id")))).ToString();
	}
	
	/// <summary>
	/// An empty cString falls back to selecting all articles with the four columns the item
	/// accessors read. A caller-supplied query must return those same column names.
	/// </summary>
	public override bool GetItems(string cString) {
		if ((VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(cString))))) {
			cString = "SELECT article_id, name, article_func_no, level_id FROM article";
		}
		// The project Number is bound as the only parameter value.
		this.oCurrentQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, cString, new Vulcan.__Array(new Vulcan.__Usual[] {
						((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Number})));
		if (((((CSQLQuery)(this.oCurrentQuery)).Success ? 1 : 0) == 0)) {
			((CSQLQuery)(this.oCurrentQuery)).Close();
			return false;
		}
		((CSQLQuery)(this.oCurrentQuery)).GoTop();
		return true;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetItemTextValue(params Vulcan.__Usual[] a) {
		// Only the function number is trimmed. For example, " 1.2 " and "Chair" give "1.2 -
		// Chair".
		string cResult = (VulcanRTFuncs.Functions.AllTrim(Library.Functions.FromDBToString(this.oCurrentQuery.FieldGetByName("article_func_no"))) +
				(" - " +
				Library.Functions.FromDBToString(this.oCurrentQuery.FieldGetByName("name"))));
		return cResult;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetParentLevelId(params Vulcan.__Usual[] a) {
		// Levels added through AddLevelToDB without a numeric parent carry an empty parent here.
		return (VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(this.oCurrentQuery.FieldGetByName("parent")))).ToString();
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override Vo.Library.TreeItemDesc GetItemValue(params Vulcan.__Usual[] a) {
		Vo.Library.TreeItemDesc oResult = default(Vo.Library.TreeItemDesc);
		// FuncNo comes from the same current row, so this must be called while the cursor is on
		// the article being described.
		Vo.Library.TreeItemFuncNoDesc result = (Vo.Library.TreeItemFuncNoDesc)(new Vo.Library.TreeItemFuncNoDesc(new Vulcan.__Usual[] {
							2}));
		result.FuncNo = GetItemFuncNo(new Vulcan.__Usual[0]);
		oResult = result;
		return oResult;
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetLevelId(params Vulcan.__Usual[] a) {
		// Reads the id alias produced by the GetLevels query; a GetItems row has no such column.
		return (VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(this.oCurrentQuery.FieldGetByName("id")))).ToString();
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override string GetLevelTextValue(params Vulcan.__Usual[] a) {
		// Both parts are trimmed. For example, "3" and " Kitchen " give "3 - Kitchen".
		string cResult = (VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(this.oCurrentQuery.FieldGetByName("no"))) +
				(" - " +
				(VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(this.oCurrentQuery.FieldGetByName("name")))).ToString()));
		return cResult;
	}
	
	public virtual Vulcan.__Array LevelNames {
		get {
			Vulcan.__Array aResult = default(Vulcan.__Array);
			Vo.Library.SQLQuery oQuery = default(Vo.Library.SQLQuery);
			// Queries only while the cache is empty. On failure it returns null and leaves the
			// cache unset, so the next read queries again.
			if ((VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(this.aLevelNames))))) {
				oQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "SELECT name FROM article_func_structure_name ORDER BY no", new Vulcan.__Array(new Vulcan.__Usual[0])));
				if (((((CSQLQuery)(oQuery)).Success ? 1 : 0) == 0)) {
					((CSQLQuery)(oQuery)).Close();
					aResult = null;
					return aResult;
				}
				// The cache array is created only after a successful query, and names are appended
				// in the table's no order.
				this.aLevelNames = (Vulcan.__Array)(new Vulcan.__Array(new Vulcan.__Usual[0]));
				while (((((CSQLQuery)(oQuery)).EOF ? 1 : 0) == 0)) {
					VulcanRTFuncs.Functions.AAdd(this.aLevelNames, ((Vulcan.__Usual)(Library.Functions.FromDBToString(oQuery.FieldGetByName("name")))));
					((CSQLQuery)(oQuery)).Skip(1);
				}
				((CSQLQuery)(oQuery)).Close();
			}
			aResult = this.aLevelNames;
			return aResult;
		}
	}
	
	public virtual void MoveArticle(int nArticleID, int nLevelID) {
		// Does nothing unless both ids are positive and the user's EquipmentRights equals 1.
		// Success is not reported to the caller.
		if ((((nArticleID > 0) && (nLevelID > 0)) && ((int)this.oProject.User.EquipmentRights == 1))) {
			// Clears no together with the level change, so the article carries no number within
			// its new level.
			Vo.Library.SQLQuery oQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "UPDATE article SET level_id=?, no=NULL WHERE article_id=?", new Vulcan.__Array(new Vulcan.__Usual[] {
							nLevelID,
							nArticleID}), false));
			((CSQLQuery)(oQuery)).Close();
		}
	}
	
	/// <summary>
	/// Level 0 returns null with no side effects. Otherwise it saves a new article (id 0) in that
	/// level, opens it through the project's ArticleManager and returns it. A failed Save returns
	/// null.
	/// </summary>
	public virtual Torvoza.Galtenix.Classes.Article NewArticle(int nLevelID, Vo.Library.ListWindowCommon ListWin) {
		Torvoza.Galtenix.Classes.Article oResult = default(Torvoza.Galtenix.Classes.Article);
		if ((nLevelID == 0)) {
			oResult = null;
			return oResult;
		}
		// The shell pointer is switched here and switched back on both the failure and the success
		// path below.
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(5)));
		Torvoza.Galtenix.Classes.Article oArticle = ((Torvoza.Galtenix.Classes.Article)(new Torvoza.Galtenix.Classes.Article(0, this.oProject, (Vo.Library.SQLQuery)null, false)));
		oArticle.ArticleFuncLevel = nLevelID;
		Tuple<string, string>[] aTemp = this.oProject.User.WritableResponsibilitiesWithNamesForArticles;
		// Uses Item1 of the first writable responsibility, or an empty string when the user has
		// none.
		oArticle.Responsibility = ((aTemp.Length > 0) ? aTemp[0].Item1 : string.Empty);
		if ((oArticle.Save() == false)) {
			this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(6)));
			oResult = null;
			return oResult;
		}
		((ArticleManager)(object)(this.oProject.ArticleManager)).OpenArticle(oArticle, ListWin);
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(6)));
		oResult = oArticle;
		return oResult;
	}
	
	public virtual Vulcan.__Array OfferedArticleStatuses {
		get {
			Vulcan.__Array aResult = default(Vulcan.__Array);
			if (this.lOfferedArticleStatusesRead) {
				aResult = this.aOfferedArticleStatuses;
				return aResult;
			}
			this.aOfferedArticleStatuses = (Vulcan.__Array)(new Vulcan.__Array(new Vulcan.__Usual[0]));
			// The flag is set before the query, so after a failed read later calls return the
			// empty cached array without querying again.
			this.lOfferedArticleStatusesRead = true;
			Vo.Library.SQLQuery oQuery = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "SELECT status FROM offered_article_status ORDER BY number", new Vulcan.__Array(new Vulcan.__Usual[0]), false));
			if (((((CSQLQuery)(oQuery)).Success ? 1 : 0) == 0)) {
				// On failure a fresh empty array is returned, not the cached one.
				aResult = (Vulcan.__Array)(new Vulcan.__Array(new Vulcan.__Usual[0]));
				return aResult;
			}
			while (((((CSQLQuery)(oQuery)).EOF ? 1 : 0) == 0)) {
				VulcanRTFuncs.Functions.AAdd(this.aOfferedArticleStatuses, oQuery.FieldGetByName("status"));
				((CSQLQuery)(oQuery)).Skip(1);
			}
			((CSQLQuery)(oQuery)).Close();
			aResult = this.aOfferedArticleStatuses;
			return aResult;
		}
	}
	
	public virtual Vulcan.__Usual OpenArticle(Torvoza.Galtenix.Classes.Article oArticle, Vo.Library.ListWindowCommon oListWindow) {
		// Returns false for a NIL article or one whose ID is empty, for example an unsaved
		// article. Otherwise it returns NIL.
		if (((Vulcan.__Usual.op_Implicit((oArticle)) == Vulcan.__Usual._NIL) || VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(((Torvoza.Galtenix.Classes.DBRecord)(oArticle)).ID))))) {
			return false;
		}
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(5)));
		// The ArticleManagerOpenArticle instance is built from the article, list window and
		// project, and it is not kept.
		ArticleManagerOpenArticle openArticle = new ArticleManagerOpenArticle(oArticle, oListWindow, this.oProject);
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(6)));
		return Vulcan.__Usual._NIL;
	}
	
	/// <summary>
	/// Does nothing for an empty tender article. Otherwise it opens a view window tied to the given
	/// list window, with the pointer switched around the call.
	/// </summary>
	public virtual void OpenTenderArticle(Torvoza.Galtenix.Classes.TenderArticle oTenderArticle, Vo.Library.ListWindowCommon oListWindow) {
		if ((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oTenderArticle)))))) {
			return;
		}
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(5)));
		galteNix.VO.TenderArticleViewWindow oTenderArticleWindow = (galteNix.VO.TenderArticleViewWindow)(new galteNix.VO.TenderArticleViewWindow(((Vulcan.__Usual)(this.oProject.ShellWindow)), (Vulcan.__Usual.op_Implicit((this.oProject))), (Vulcan.__Usual.op_Implicit((oTenderArticle)))));
		oTenderArticleWindow.ListWindow = oListWindow;
		((Vo.Library.FixedSplitWindow)(oTenderArticleWindow)).Show(new Vulcan.__Usual[0]);
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(6)));
	}
	
	/// <summary>
	/// Returns early when the occurrence is empty, or when it has neither an article nor an
	/// offered-article id.
	/// </summary>
	public virtual void OpenArticleFromOccurrence(Torvoza.Galtenix.Classes.RoomArticleOccurrence oOccurrence, Vo.Library.ListWindowCommon oListWindow) {
		Vo.Library.SQLQuery oq = default(Vo.Library.SQLQuery);
		OfferedArticleSpesificationWindow oOfferedWindow = default(OfferedArticleSpesificationWindow);
		if ((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oOccurrence)))))) {
			return;
		}
		if ((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((((Torvoza.Galtenix.Classes.ArticleOccurrence)(oOccurrence)).Article)))) && (oOccurrence.OfferedArticleID == 0))) {
			return;
		}
		// An occurrence with an OfferedArticle object is shown as a read-only offered-article
		// specification. Otherwise the plain article is opened.
		if (!(VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oOccurrence.OfferedArticle)))))) {
			Torvoza.Galtenix.Classes.OfferedArticle oOffered = oOccurrence.OfferedArticle;
			// Matches the agreement_article row on both the offered article id and its agreement's
			// ID.
			oq = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "SELECT * FROM agreement_article WHERE offered_article_id=? and agreement_id=?", new Vulcan.__Array(new Vulcan.__Usual[] {
									oOccurrence.OfferedArticleID,
									((Torvoza.Galtenix.Classes.DBRecord)(oOccurrence.OfferedArticle.Agreement)).ID}), false));
			// A failed query or no matching row opens nothing.
			if ((!(((CSQLQuery)(oq)).Success)) || ((CSQLQuery)(oq)).EOF) {
				((CSQLQuery)(oq)).Close();
			}
			else {
				// Overwrites the in-memory offered article and its agreement number with the row's
				// values before display. Nothing here saves them.
				oOffered.ModelNo = (Library.Functions.FromDBToString(oq.FieldGetByName("article_no")));
				((Torvoza.Galtenix.Classes.DBRecord)(oOffered)).Name = (Library.Functions.FromDBToString(oq.FieldGetByName("article_name")));
				oOffered.ModelName = (Library.Functions.FromDBToString(oq.FieldGetByName("article_model")));
				oOffered.Fabricate = (Library.Functions.FromDBToString(oq.FieldGetByName("fabricate")));
				oOffered.SupplierName = (Library.Functions.FromDBToString(oq.FieldGetByName("supplier_name")));
				oOffered.Comment = (Library.Functions.FromDBToString(oq.FieldGetByName("comment")));
				oOffered.Agreement.No = (Library.Functions.FromDBToString(oq.FieldGetByName("agreement_no")));
				oOffered.Status = (Library.Functions.FromDBToString(oq.FieldGetByName("oa_status")));
				oOffered.ManufacturerName = (Library.Functions.FromDBToString(oq.FieldGetByName("manufacturer_name")));
				((CSQLQuery)(oq)).Close();
				oOfferedWindow = (OfferedArticleSpesificationWindow)(new OfferedArticleSpesificationWindow(((Vulcan.__Usual)(this.oProject.ShellWindow)), (Vulcan.__Usual.op_Implicit((this.oProject))), ((Vulcan.__Usual)(oListWindow)), new Vulcan.__Symbol("NOPRICE")));
				oOfferedWindow.SetReadOnly(true);
				oOfferedWindow.Load(((Torvoza.Galtenix.Classes.DBItem)(oOffered)), false, true);
				((Vo.Library.FixedSplitWindow)(oOfferedWindow)).Show(new Vulcan.__Usual[0]);
			}
		}
		else {
			// When OfferedArticleID is nonzero but OfferedArticle is empty, the Article passed
			// here may be empty, and OpenArticle then returns false without opening anything.
			this.OpenArticle(((Torvoza.Galtenix.Classes.ArticleOccurrence)(oOccurrence)).Article, oListWindow);
		}
	}
	
	/// <summary>
	/// Does nothing for an empty tender article. Otherwise it loads it into a specification window
	/// linked to the list window and shows it.
	/// </summary>
	public virtual void OpenTenderArticleSpesification(Torvoza.Galtenix.Classes.TenderArticle oTenderArticle, Vo.Library.ListWindowCommon oListWindow) {
		if ((VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oTenderArticle)))))) {
			return;
		}
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(5)));
		TenderArticleSpesificationWindow oTenderArticleSpesification = (TenderArticleSpesificationWindow)(new TenderArticleSpesificationWindow(((Vulcan.__Usual)(this.oProject.ShellWindow)), (Vulcan.__Usual.op_Implicit((this.oProject)))));
		((Vo.ProjectLibrary.NextPrevSplitWindow)(oTenderArticleSpesification)).ListWindow = oListWindow;
		oTenderArticleSpesification.Load(((Torvoza.Galtenix.Classes.DBItem)(oTenderArticle)), false, true);
		((Vo.Library.FixedSplitWindow)(oTenderArticleSpesification)).Show(new Vulcan.__Usual[0]);
		this.oProject.ShellWindow.Pointer = ((Vulcan.__Usual)(new Vulcan.VO.Pointer(6)));
	}
	
	public virtual void ShowArticleLog(Torvoza.Galtenix.Classes.Article oArticle) {
		// Only a NIL article is rejected; an unsaved article still opens a log view.
		if ((Vulcan.__Usual.op_Implicit((oArticle)) == Vulcan.__Usual._NIL)) {
			return;
		}
		Vo.ProjectLibrary.LogViewWindowItem oLogView = (Vo.ProjectLibrary.LogViewWindowItem)(new Vo.ProjectLibrary.LogViewWindowItem(((Vulcan.__Usual)(this.oProject.ShellWindow)), (Vulcan.__Usual.op_Implicit((this.oProject))), ((Vulcan.__Usual)("ENUM_LOG_VIEW_TYPE_ARTICLE")), (Vulcan.__Usual.op_Implicit((oArticle)))));
		((Vo.Library.FixedSplitWindow)(oLogView)).Show(new Vulcan.__Usual[0]);
	}
	
	/// <summary>
	/// cParentItem is the id of the level being updated, bound to the WHERE level_id placeholder.
	/// The parent column itself is never changed, and the result is the query's Success flag.
	/// </summary>
	public virtual bool UpdateLevelInDB(string cParentItem, string cName, string cNumber) {
		bool lResult = default(bool);
		Vo.Library.SQLQuery oq = (Vo.Library.SQLQuery)(new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)(this.oProject)).Connection, "UPDATE article_func_structure SET no = ?, name = ? WHERE level_id = ?", new Vulcan.__Array(new Vulcan.__Usual[] {
						cNumber,
						cName,
						cParentItem}), Vulcan.__Usual._NIL));
		bool lRetval = ((CSQLQuery)(oq)).Success;
		((CSQLQuery)(oq)).Close();
		lResult = lRetval;
		return lResult;
	}
}
