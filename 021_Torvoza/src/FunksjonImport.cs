/*
 * Creates new articles from Excel rows on a tree of levels. BeforeImport builds the level tree and
 * reads the article id sequence. BuildImportAttributes gathers the columns, picks the name column,
 * maps classification code columns by type id and adds a parent number column.
 * _ValidateImportAttributes loads the existing articles by number and the classification types.
 * ImportRow relies on all of these to make, save and link one article per row, and AfterImport
 * adds logical field data before handing over to _SetCurrentId. The two starter classes store the
 * project and open the importer dialogs through VulcanDialogService.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;
using static VulcanRTFuncs.Functions;



#pragma warning disable 1591
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class ArticleExcelImporterDialog : ExcelImporterWithLevelsDialog, IVulcanDialog
{
	/// <summary>
	/// Symbol names with this prefix end in a classification type id; for example,
	/// CLASSIFICATIONCODE7 belongs to type 7. Such columns are imported after the article is saved,
	/// not through ImportData.
	/// </summary>
	private const string CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX = "CLASSIFICATIONCODE";

	protected SimpleImportAttribute oNameAttribute;

	/// <summary>
	/// The column holding the parent's article number. SkipAttribute keeps it out of the ImportData
	/// loop, and ImportRow reads its cell directly.
	/// </summary>
	SimpleImportAttribute oParentArticleNumberAttribute;

	/// <summary>
	/// Holds the existing articles keyed by article number and is filled once per validation.
	/// Articles added by this import are not put in it, so a parent number can only name an article
	/// that was loaded beforehand.
	/// </summary>
	System.Collections.Generic.Dictionary<string, Article> oAllArticles;

	/// <summary>
	/// Maps classification code columns by type id and is rebuilt on each BuildImportAttributes
	/// call. The map below gives, for each type id, the entries that turn a code into an entry id.
	/// </summary>
	System.Collections.Generic.Dictionary<int, SimpleImportAttribute> oClassificationEntryCodeAttributeMap;
	System.Collections.Generic.Dictionary<int, ClassificationTypeInfo> oClassificationTypeInfoMap;

	EventHandler<int> eDialogClosingEvent;

	public override EventHandler<int> DialogClosingEvent
	{
		get
		{
			return this.eDialogClosingEvent;
		}
		set
		{
			this.eDialogClosingEvent = value;
		}
	}
	void LoadArticleMaps()
	{
		SQLQuery oSQL;
		Article oArticle;
		string cFuncNo = "";
		// A new map is made on each call. Dictionary.Add below throws if two rows of the query
		// share an article number.
		this.oAllArticles = new System.Collections.Generic.Dictionary<string, Article>();
		oSQL = new SQLQuery(this.oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
			" FROM article a " +
			" LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
			" ORDER BY article_func_no", null);
		// If the query fails, the map stays empty, and every non-empty parent number is then
		// reported as not found.
		if(!oSQL.Success)
		{
			oSQL.Close();
			return;
		}
		while(!oSQL.EOF)
		{
			// Each article is built from the current result row, so the extra computed columns of
			// the query are available to it.
			oArticle = new Article(Library.Functions.FromDBToInt(oSQL.FieldGetByName("article_id")), this.oProject, oSQL, true);
			cFuncNo = oArticle.ArticleNumber;
			this.oAllArticles.Add(cFuncNo, oArticle);
			oSQL.Skip(1);
		}
		oSQL.Close();
	}

	[ClipperCallingConvention]
	public override bool AfterImport(params __Usual[] args)
	{
		/* Create an entry in article_data for each disabled flag */
		bool lRetVal = true;
		// Runs only if at least one row was imported and the dynamic specification data is part of
		// the import.
		if(this.oLogger.AffectedRows > 0 &&
			this.IncludeDynamicAttributeInImport())
		{
			// For each article with data on a field f2 whose disabled_by array points at a logical
			// field f1 of the same flag (element 3 is the group, 2 the group element, 1 the
			// field), this inserts true for f1. It skips any article that already has a row for
			// f1. DISTINCT keeps one row when several fields point at the same f1.
			string cSql =
				"INSERT INTO article_data(flag_no, group_no, group_element_no, field_no, logical_data, article_id) " +
				"SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.article_id " +
				"FROM article_field f1, article_field f2, article_data d2 " +
				"WHERE f1.type='l' " +
				"AND f1.flag_no=f2.flag_no " +
				"AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no " +
				"AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no " +
				"AND NOT EXISTS (select * from article_data d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.article_id=d2.article_id)";
			var oSQL = new SQLQuery(this.oProject.Connection, cSql, null);
			lRetVal = oSQL.Success;
			oSQL.Close();
		}
		// The && chain stops at the first false. A failed base.AfterImport or a failed insert
		// therefore skips _SetCurrentId.
		return base.AfterImport() && lRetVal && this._SetCurrentId("article_article_id_seq");

	}

	public override void Focus()
	{
		SetFocus();
	}

	string GetArticleNumber(int nId)
	{
		string lRetVal;
		SQLQuery oSQL;
		string cFuncNo = "";
		// Returns null when the query fails or no article has the id; otherwise it returns the
		// stored number.
		oSQL = new SQLQuery(this.oProject.Connection, "SELECT a.article_func_no FROM article a WHERE a.article_id = ?", new __Array(new __Usual[] { nId }));
		if(!oSQL.Success || oSQL.EOF)
		{
			oSQL.Close();
			return null;
		}
		cFuncNo = Library.Functions.FromDBToString(oSQL.FieldGetByName("article_func_no"));
		oSQL.Close();
		lRetVal = cFuncNo;
		return lRetVal;
	}

	public unsafe override IntPtr GetHandle()
	{
		return (IntPtr)this.Handle();
	}

	public override string GetCaption()
	{
		return (string) this.Caption;
	}

	[ClipperCallingConvention("nResult")]
	public override __Usual EndDialog(params __Usual[] args)
	{
		__Usual result, nResult = default(__Usual);
		if(args != null && args.Length > 0)
			nResult = args[0];
		var nTmp = (int)nResult;
		if(this.eDialogClosingEvent != null)
		{
			this.eDialogClosingEvent(this, nTmp);
		}
		result = base.EndDialog(nResult);
		return result;
	}

	bool UpdateParentArticle(string cParentArticleNumber, Dictionary<string, Article> oAllArticles, Article oArticle)
	{
		// A blank parent cell means no parent and counts as success.
		if(string.IsNullOrEmpty(cParentArticleNumber))
			return true;

		// The cell is trimmed before the lookup, so " A-10 " finds the article numbered A-10. A
		// number missing from the map returns false without touching the database.
		cParentArticleNumber = cParentArticleNumber.Trim();
		if(!oAllArticles.ContainsKey(cParentArticleNumber))
			return false;

		var oParentArticle = oAllArticles[cParentArticleNumber];

		return this.SetParentArticleId(oParentArticle.ID, oArticle.ID);

	}

	[ClipperCallingConvention]
	public override bool BeforeImport(params __Usual[] args)
	{
		ArticleManager oArticleManager;
		// Create the work level tree
		oArticleManager = (ArticleManager) this.oProject.ArticleManager;
		// Without a level tree the import is refused by returning false.
		this.oTopLevel = oArticleManager.BuildLevelTree();
		if(Empty(this.oTopLevel))
			return false;
		this.oLevelFactory = new ArticleLevelItemFactory(__Usual.op_Implicit(this.oProject), null);
		// The result decides whether the import may start; the id it reads is what ImportRow gives
		// new articles as nCurrentId.
		return this._ReadCurrentId("article_article_id_seq");
	}

	[ClipperCallingConvention]
	public override __Array BuildImportAttributes(params __Usual[] args)
	{
		__Array result, aAttribs;
		int nIndex, nLen;
		SimpleImportAttribute oImportAttribute;
		string cAssign = "";

		var articleManager = (ArticleManager) this.oProject.ArticleManager;

		// Starts from the manager's own attributes, then appends the number column and the parent
		// number column.
		aAttribs = articleManager.ImportAttribs();

		AAdd(aAttribs, new ArticleNumberImportAttribute(Languages.Language.GetLang("LANG_ARTICLE_NO"), this.oProject));

		this.oClassificationEntryCodeAttributeMap = new Dictionary<int, SimpleImportAttribute>();

		// Not mandatory, so a sheet without a parent column can still be imported.
		oImportAttribute = new SimpleImportAttribute(Languages.Language.GetLang("LANG_PARENT_ARTICLE_NUMBER"), new __Symbol("NOT_SAVEABLE_PARENT_ARTICLE_NUMBER"), "C", this.oProject) { IsMandatory = false };
		AAdd(aAttribs, __Usual.op_Implicit(oImportAttribute));
		this.oParentArticleNumberAttribute = oImportAttribute;

		nLen = (int)ALen(aAttribs);
		for(nIndex = 1; nIndex <= nLen; nIndex++)
		{
			if(IsInstanceOfUsual(aAttribs.__GetElement(nIndex - 1), "SIMPLEIMPORTATTRIBUTE"))
			{
				oImportAttribute = (SimpleImportAttribute) __Usual.ToObject(aAttribs.__GetElement(nIndex - 1));
				// The NAME attribute is made mandatory and kept, because ImportRow skips any row
				// whose name cell is empty.
				if(oImportAttribute.AssignSymbol == new __Symbol("NAME"))
				{
					this.oNameAttribute = (SimpleImportAttribute) oImportAttribute;
					this.oNameAttribute.IsMandatory = true;
					continue;
				}
				else
				{
					cAssign = Symbol2String(oImportAttribute.AssignSymbol);
					// For CLASSIFICATIONCODE7 the suffix 7 becomes the key. A suffix that is not a
					// number makes Convert.ToInt32 throw, and a second column for the same type
					// makes Add throw.
					if(cAssign.ToUpper().StartsWith(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX))
					{
						// If it's a classification code, add to lookup table keyed by class type.
						int classTypeId = Convert.ToInt32(cAssign.Substring(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX.Length));
						this.oClassificationEntryCodeAttributeMap.Add(classTypeId, oImportAttribute);
					}
				}
			}
		}
		this.oWindowCache = this.oProject.ArticleTypeWindowCache;
		this.oFieldDataManager = new ArticleFieldDataManager(this.oProject);
		this.cDynDataName = Languages.Language.GetLang("LANG_SPESIFICATION");
		// The level columns that InitializeAttributes put in aCustomAttributes are merged with the
		// rest to form the final list.
		result = Library.Functions.ArrayMerge(this.aCustomAttributes, aAttribs);
		return result;
	}

	/// <summary>
	/// One row makes one new item on the row's level, as the room importer makes rooms: the levels
	/// are read (and made) first, a row with an empty name is skipped, and an item goes only on a
	/// level without sub-levels. The item takes the next id of the sequence BeforeImport read; it is
	/// saved before its first specification field, then its fields, its parent (the parent number
	/// column) and its classification codes are saved.
	/// </summary>
	public override bool ImportRow(__Array aRowData, __Array aAttribs)
	{
		this.oLogger.CurrentRowAffected = false;
		// A false result from _ReadLevels stops the import. The per-row problems below instead
		// return true so the import goes on.
		if(!this._ReadLevels(aRowData))
		{
			this.oLogger.LogErr("Error reading levels - aborting");
			return false;
		}
		LevelItem oLevel = this.oCurrentLevel;
		// A row whose level is missing is logged and the import goes on with the next row.
		if(Empty(__Usual.op_Implicit(oLevel)) || Empty(oLevel.ID))
		{
			this.oLogger.LogErr(Languages.Language.GetLang("LANG_LEVEL_NOT_FOUND"));
			return true;
		}
		// A row with an empty name cell is skipped silently, with no log entry and no count.
		if(Empty(Library.Functions.FromExcelToString(aRowData.__GetElement(this.oNameAttribute.DataColInRow - 1))))
			return true;
		if(oLevel.HasChildren)
		{
			this.oLogger.LogErr(Languages.Language.GetLang("LANG_UNABLE_TO_ADD_ITEM_LEVEL_HAS_SUB_LEVELS"));
			return true;
		}
		// The new article takes nCurrentId as its id together with the level's id.
		var oArticle = new ImportArticle(this.nCurrentId, this.oProject, oLevel.ID);
		// AScan returns 0 when no attribute is a DynamicImportAttribute, so lDynamic says whether
		// any specification column is in the import.
		bool lDynamic = AScan(aAttribs, new IsDynamicImportAttributeBlock()) != 0;
		bool lSaveBeforeField = lDynamic;
		if(lDynamic)
			this.oFieldDataManager.Item = oArticle;
		uint nLen = ALen(aAttribs);
		for(uint i = 1; i <= nLen; i++)
		{
			var oAttrib = (ImportAttribute) __Usual.ToObject(aAttribs.__GetElement((int) i - 1));
			// Classification code and parent number columns are left to the steps after the save.
			if(this.SkipAttribute(oAttrib))
				continue;
			// The specification fields are stored against the saved item, so it is inserted before
			// the first of them (the simple columns come first).
			if(lSaveBeforeField && IsInstanceOfUsual(__Usual.op_Implicit(oAttrib), "DYNAMICIMPORTATTRIBUTE"))
			{
				lSaveBeforeField = false;
				if(!oArticle.Save())
				{
					this.oLogger.LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_ARTICLE"));
					return false;
				}
			}
			// Any attribute that fails to import logs the error on its column and stops the
			// import.
			if(!oAttrib.ImportData(oArticle, aRowData))
			{
				this.oLogger.LogErrCol(oAttrib, Languages.Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
				return false;
			}
		}
		// The article is saved again after all columns, even when it was already saved before the
		// specification fields.
		if(!oArticle.Save())
		{
			this.oLogger.LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_ARTICLE"));
			return false;
		}
		// The id advances only after a successful save. For example, with nCurrentId at 50 the
		// saved article takes 50 and the next row gets 51.
		this.nCurrentId++;
		// Because of &&, SaveOptimized runs only when lDynamic is true.
		if(lDynamic && this.oFieldDataManager.SaveOptimized() == SaveResult.SAVE_FAILURE)
		{
			this.oLogger.LogErr(Languages.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
			return false;
		}
		// A parent number that names no item is logged on its column; the item stays without parent.
		if(this.oParentArticleNumberAttribute.IncludeInImport)
		{
			// Read straight from the row's cell, since SkipAttribute kept this column out of the
			// loop above.
			string cParentNumber = Library.Functions.FromExcelToString(aRowData.__GetElement(this.oParentArticleNumberAttribute.DataColInRow - 1));
			if(!this.UpdateParentArticle(cParentNumber, this.oAllArticles, oArticle))
				this.oLogger.LogErrCol(this.oParentArticleNumberAttribute, Languages.Language.GetLang("LANG_ARTICLE_NOT_FOUND") + ": " + cParentNumber);
		}
		var oEntryImporter = new ItemClassificationEntryDataImporter();
		foreach(var oCodeAttribute in this.oClassificationEntryCodeAttributeMap)
		{
			if(!oCodeAttribute.Value.IncludeInImport)
				continue;
			// Codes are trimmed, and an empty cell adds nothing for that type.
			string cCode = Library.Functions.FromExcelToString(aRowData.__GetElement(oCodeAttribute.Value.DataColInRow - 1)).Trim();
			if(Empty(cCode))
				continue;
			ClassificationTypeInfo oTypeInfo;
			int nEntryId;
			// A code is rejected when its type has no info or the type has no entry with that
			// exact code. The rejection is logged on its column and the next type is tried.
			if(!this.oClassificationTypeInfoMap.TryGetValue(oCodeAttribute.Key, out oTypeInfo) || !oTypeInfo.Entries.TryGetValue(cCode, out nEntryId))
			{
				this.oLogger.LogErrCol(oCodeAttribute.Value, string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_GET_CLASSIFICATION_FROM_CODE"), cCode));
				continue;
			}
			oEntryImporter.AddEntryData(new ItemClassificationEntryData(oArticle.ID, nEntryId, oCodeAttribute.Key, oArticle.ArticleNumber) { NewEntry = true });
		}
		// All entries of the row are saved in one call after the loop. The row is still counted
		// even if some codes were rejected.
		oEntryImporter.Save(this.oProject, this.oLogger);
		this.oLogger.IncreaseAffectedRows(1);
		return true;
	}

	void LoadClassificationTypeInfoMap()
	{
		this.oClassificationTypeInfoMap = ClassificationTypeInfo.LoadArticleTypes(this.oProject);
	}

	bool SetParentArticleId(int nParentArticleID, int nArticleID)
	{
		bool lRetVal;
		SQLQuery oSQL;
		// Sets parent_id on the given article and returns only whether the query succeeded.
		oSQL = new SQLQuery(this.oProject.Connection, "UPDATE article SET parent_id = ? WHERE article_id = ?;", new __Array(new __Usual[] { nParentArticleID, nArticleID }));
		var lSuccess = oSQL.Success;
		oSQL.Close();
		lRetVal = lSuccess;
		return lRetVal;
	}

	public ArticleExcelImporterDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject)
	{
		this.Caption = Languages.Language.GetLang("LANG_IMPORT_ARTICLES_FROM_EXCEL");
		this.cNumberOfRowsAffected = Languages.Language.GetLang("LANG_ARTICLES_WERE_IMPORTED");
		this.lEnableMatchedFields = true;
	}

	static ArticleExcelImporterDialog()
	{
	}

	[ClipperCallingConvention]
	protected override void InitializeAttributes(params __Usual[] args)
	{
		ArticleManager oArticleManager;

		// Emptied so each call starts afresh, then _AddLevelAttribs fills it from the manager's
		// level names.
		this.aCustomAttributes = new __Array(new __Usual[0]);

		oArticleManager = (ArticleManager) this.oProject.ArticleManager;
		this._AddLevelAttribs(oArticleManager.LevelNames);
	}

	public override bool _ValidateImportAttributes(__Array aAttribs)
	{
		// The maps are loaded whatever the base validation returns, and the base result is passed
		// on unchanged.
		bool lRetVal = base._ValidateImportAttributes(aAttribs);
		LoadArticleMaps();
		LoadClassificationTypeInfoMap();
		return lRetVal;
	}

	/// <summary>
	/// Returns true for the classification code and parent number columns, which ImportRow handles
	/// itself after the save. The prefix test here is case-sensitive.
	/// </summary>
	bool SkipAttribute(ImportAttribute oAttribute)
	{
		SimpleImportAttribute oSimpleImportAttribute;
		string cAssignVariableName = "";

		if(IsInstanceOfUsual(__Usual.op_Implicit(oAttribute), "SIMPLEIMPORTATTRIBUTE"))
		{
			oSimpleImportAttribute = (SimpleImportAttribute) oAttribute;
			cAssignVariableName = Symbol2String(oSimpleImportAttribute.AssignSymbol);

			if(cAssignVariableName.StartsWith(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX))
			{
				return true;
			}

			if(cAssignVariableName.Equals("NOT_SAVEABLE_PARENT_ARTICLE_NUMBER"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Codeblock used by AScan. It takes one argument and returns whether that argument is a
	/// DynamicImportAttribute.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	private sealed class IsDynamicImportAttributeBlock : Codeblock
	{
		internal IsDynamicImportAttributeBlock() : base(1)
		{
		}

		public override __Usual Eval(params __Usual[] _p)
		{
			__Usual o = _BlockArg(_p, 0);
			return IsInstanceOf(__Usual.ToObject(o), "DynamicImportAttribute");
		}
	}
}

/// <summary>Opens the item Excel importer (RequestImportItemsDialog), as its siblings' starters do.</summary>
public class ArticleExcelImporterDialogStarter
{
	protected Project oProject;
	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
	{
		return new ArticleExcelImporterDialog(oParentPointer, this.oProject);
	}

	/// <summary>
	/// oProject is stored first because BuildWindow, passed as the delegate, reads it. This
	/// starter, unlike the existing-article starter, makes no level check.
	/// </summary>
	public virtual void Start(Project oProject)
	{
		this.oProject = oProject;
		VulcanDialogService.ShowDialog(this.BuildWindow);
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExistingArticleExcelImporterDialogStarter
{
	protected Project oProject;
	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
	{
		var oDialog = new ExistingArticleExcelImporterDialog(oParentPointer, oProject);
		return oDialog;
	}

	public virtual void Start(Project oProject)
	{
		this.oProject = oProject;
		// Without level names in the room manager, the user gets an information box and no dialog
		// is opened.
		if(Empty(IVarGet(oProject.RoomManager, "LevelNames")))
		{
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"), Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
			return;
		}
		VulcanDialogService.ShowDialog(this.BuildWindow);
	}
}
