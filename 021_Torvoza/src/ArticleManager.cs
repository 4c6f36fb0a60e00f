/*
 * Manages articles and the tree of article levels stored in the database, on top of a shared
 * manager base class. The level methods add, rename and delete rows in article_func_structure, and
 * GetLevels or GetItems open a query that becomes the current query. The Get… accessors then read
 * columns from whichever row that query is on, so one of those two calls must come first and the
 * cursor decides what they return. Level names and offered article statuses are read once and kept
 * in fields. The Open… methods check their input and hand the item to a window starter or dialog.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Data;
using Vulcan.Windows;
using Vulcan.Internal;
using VulcanRTFuncs;

public class ArticleManager : Torvoza.Galtenix.Classes.NewManager
{
	/// <summary>
	/// Cached result of LevelNames; filled on first successful read.
	/// </summary>
	protected __Array aLevelNames;
	protected __Array aOfferedArticleStatuses;
	/// <summary>
	/// Set before the statuses query runs, so the statuses are queried at most once per manager.
	/// </summary>
	protected bool lOfferedArticleStatusesRead;
	private ArticleViewFilterManager oArticleViewFilterManager;

	public ArticleManager(Torvoza.Galtenix.Classes.Project oProject) : base(oProject, (Torvoza.Galtenix.Classes.AttributeBuilder)new Torvoza.Galtenix.Classes.ArticleAttributeBuilder(oProject)) 
	{
		cReportSavedType = "Article";
		oArticleViewFilterManager =  new ArticleViewFilterManager(oProject);
		return ;
	}

	[ClipperCallingConvention("cId")]
	public override bool DeleteLevelFromDB(params __Usual[] args)
	{
		// Parameter type : string
		__Usual cId = args != null && args.Length >= 1 ? args[0] : __Usual.NIL;

		// Val yields 0 for "0", an empty string or text without leading digits, so such ids return
		// false without touching the database; "12" deletes level 12.
		if (Functions.Val((string)cId) == (__Usual)0)
		{
			return false;
		}

		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "DELETE FROM article_func_structure WHERE level_id = ?", new __Array(cId), (__Usual)__Usual._NIL);
		bool lSuccess = oQuery.Success;
		oQuery.Close();

		return lSuccess;
	}

	public override int AddLevelToDB(string cParentItem, string cName, string cNumber)
	{
		// A parent id that converts to 0, such as "0" or "", is stored as an empty parent.
		if (Functions.Val(cParentItem) == (__Usual)0)
		{
			cParentItem = "";
		}

		// The new id is taken from the sequence first so it can be both inserted and returned; 0
		// is returned on any failure and acts as the failure value.
		Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array( (__Usual)"article_func_structure_id_seq"), (__Usual)__Usual._NIL);
		if (oQuery.Success != (__Usual)true)
		{
			oQuery.Close();
			return 0;
		}

		int nId = Library.Functions.FromDBToInt(oQuery.FieldGet(1));
		oQuery.Close();
		oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "INSERT INTO article_func_structure (level_id, no, name, parent) VALUES (?,?,?,?)", new __Array( nId, cNumber, cName, cParentItem), (__Usual)__Usual._NIL);
		if (oQuery.Success != (__Usual)true)
		{
			oQuery.Close();
			return 0;
		}

		oQuery.Close();
		return nId;
	}

	[ClipperCallingConvention]
	public override Torvoza.Galtenix.Classes.LevelItem BuildLevelTree(params __Usual[] args)
	{
		// The tree starts from a top item with id 0 and empty text, and no equipment list type is
		// passed to the item factory.
		Torvoza.Galtenix.Classes.LevelItem oTopItem = new Torvoza.Galtenix.Classes.ArticleLevelTopItem( (__Usual)0, (__Usual)"", (__Usual)oProject);
		if (!this._BuildLevelTree( (Torvoza.Galtenix.Classes.LevelItemFactory)new Torvoza.Galtenix.Classes.ArticleLevelItemFactory((__Usual)oProject, (Domain.EquipmentListType)null), new __Array( ), oTopItem))
		{
			return null;
		}

		return oTopItem;
	}

	public override ArticleViewFilterManager ArticleViewFilterManager
	{
		get
		{
			return oArticleViewFilterManager;
		}
	}

	[ClipperCallingConvention]
	public override string GetItemId(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		// Reads from the row the current query is on, which GetItems must have opened.
		result_ = (__Usual)(Functions.AllTrim(Functions.AsString(oCurrentQuery.FieldGetByName("article_id"))));

		return (string)result_;
	}

	[ClipperCallingConvention]
	public override string GetItemParentLevelId(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		result_ = (__Usual)(Functions.AllTrim(Functions.AsString(oCurrentQuery.FieldGetByName("level_id"))));

		return (string)result_;
	}

	public override __Array BudgetGroups
	{
		get
		{
			// The cast holds because the constructor always passes an ArticleAttributeBuilder to
			// the base class.
			return ((Torvoza.Galtenix.Classes.ArticleAttributeBuilder)(object)this.oAttributeBuilder).BudgetGroups;
		}
	}

	public override bool FilterPurchaseData
	{
		get
		{
			return ((Torvoza.Galtenix.Classes.ArticleAttributeBuilder)(object)this.oAttributeBuilder).FilterPurchaseData;
		}
		set
		{
			((Torvoza.Galtenix.Classes.ArticleAttributeBuilder)(object)this.oAttributeBuilder).FilterPurchaseData = value;
		}
	}

	[ClipperCallingConvention]
	public override Torvoza.Galtenix.Classes.SearchViewWindowResult GetAdvancedSearch(params __Usual[] args)
	{
		Torvoza.Galtenix.Classes.SearchViewWindowResult result_ = (Torvoza.Galtenix.Classes.SearchViewWindowResult)null;
		
		ArticleSearchViewWindow oWin = new ArticleSearchViewWindow( oProject.ShellWindow, oProject, false);
		oWin.Show( (__Usual)3);
		// A result of 1 is the only case that yields a search result; any other result returns
		// null.
		if (oWin.Result == (__Usual)1)
		{
			result_ = oWin.SearchBuilderResult;
		}
		else
		{
			result_ = (Torvoza.Galtenix.Classes.SearchViewWindowResult)null; 
		}

		return result_;
	}

	public override __Array LevelNames
	{
		get
		{
			// Re-read only while the field is empty; a failed query returns null and leaves the
			// field as it was, so the next read tries again.
			if (Functions.Empty((__Usual)aLevelNames))
			{
				Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT name FROM article_func_structure_name ORDER BY no", new __Array( ));
				if (oQuery.Success != (__Usual)true)
				{
					oQuery.Close();
					return null;
				}
				aLevelNames = new __Array( );
				while (oQuery.EOF != (__Usual)true)
				{
					Functions.AAdd(aLevelNames, (__Usual)Library.Functions.FromDBToString(oQuery.FieldGetByName("name")));
					oQuery.Skip(1);
				}
				oQuery.Close();
			}

			return aLevelNames;
		}
	}

	[ClipperCallingConvention]
	public override string GetItemFuncNo(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		result_ = (__Usual)(Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("article_func_no")));

		return (string)result_;
	}

	[ClipperCallingConvention]
	public override Vo.Library.TreeItemDesc GetLevelValue(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		// A descriptor built with 1 marks a level, while GetItemValue builds one with 2 for an
		// article.
		result_ = (__Usual) new Vo.Library.TreeItemDesc( ((__Usual)1));

		return (Vo.Library.TreeItemDesc)result_;
	}

	[ClipperCallingConvention]
	public override bool GetLevels(params __Usual[] args)
	{
		// Ordering by depth first puts every parent level before its children, so a tree can be
		// built in one pass over the rows.
		oCurrentQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT level_id as id, parent, no, name, article_level_depth(level_id) as depth FROM article_func_structure " + "ORDER BY article_level_depth(level_id), parent, no", new __Array((__Usual)oProject.Number));
		if (oCurrentQuery.Success != (__Usual)true)
		{
			oCurrentQuery.Close();
			return (bool)false;
		}
		oCurrentQuery.GoTop();
		return (bool)true;
	}

	[ClipperCallingConvention]
	public override string GetParentLevelId(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		result_ = (__Usual)(Functions.AllTrim(Functions.AsString(oCurrentQuery.FieldGetByName("parent"))));

		return (string)result_;
	}

	[ClipperCallingConvention]
	public override Vo.Library.TreeItemDesc GetItemValue(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		// The item descriptor carries the function number of the article row the current query is
		// on.
		var item__ = new Vo.Library.TreeItemFuncNoDesc( ((__Usual)2));
		item__.FuncNo = (string)this.GetItemFuncNo();

		result_ = (__Usual)(item__);

		return (Vo.Library.TreeItemDesc)result_;
	}

	[ClipperCallingConvention]
	public override string GetLevelId(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		result_ = (__Usual)(Functions.AllTrim(Functions.AsString(oCurrentQuery.FieldGetByName("id"))));

		return (string)result_;
	}

	[ClipperCallingConvention]
	public override string GetLevelTextValue(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		// Joins trimmed number and name, so no "10" and name "Chairs" give "10 - Chairs".
		result_ = (__Usual)(Functions.AllTrim(Functions.AsString(oCurrentQuery.FieldGetByName("no"))) + " - " + Functions.AllTrim(Functions
									.AsString(oCurrentQuery.FieldGetByName("name"))));

		return (string)result_;
	}

	[ClipperCallingConvention]
	public override string GetItemTextValue(params __Usual[] args)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		// Only the function number is trimmed; the name is used as read.
		result_ = (__Usual)(Functions.AllTrim(Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("article_func_no"))) + " - " + Library
								.Functions.FromDBToString(oCurrentQuery.FieldGetByName("name")));

		return (string)result_;
	}

	public override bool GetItems(string cString)
	{
		// An empty query string falls back to selecting every article with the columns the item
		// accessors read.
		if (Functions.Empty((__Usual)cString) == (__Usual)true)
		{
			cString = "SELECT article_id, name, article_func_no, level_id FROM article";
		}

		oCurrentQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cString, new __Array((__Usual)oProject.Number));
		if (oCurrentQuery.Success != (__Usual)true)
		{
			oCurrentQuery.Close();
			return (bool)false;
		}
		oCurrentQuery.GoTop();
		return (bool)true;
	}

	public override void MoveArticle(int nArticleID, int nLevelID)
	{
		// Does nothing unless both ids are positive and the user has write rights on equipment;
		// the article's number is cleared when it moves.
		if (nArticleID > 0 && nLevelID > 0 && oProject.User.EquipmentRights == Domain.PermissionLevel.Write) {
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "UPDATE article SET level_id=?, no=NULL WHERE article_id=?", new __Array( nLevelID, nArticleID), (__Usual)false);
			oQuery.Close();
		}
		return ;
	}

	public override Torvoza.Galtenix.Classes.Article NewArticle(int nLevelID, Vo.Library.ListWindowCommon ListWin)
	{
		Torvoza.Galtenix.Classes.Article oArticle = (Torvoza.Galtenix.Classes.Article)null;
		
		
		// Level 0 means no level, so no article is created.
		if (nLevelID == 0)
		{
			return (Torvoza.Galtenix.Classes.Article)null;
		}


		Library.Functions.ShowWaitCursor();
		oArticle = new Torvoza.Galtenix.Classes.Article(0, oProject, (Vo.Library.SQLQuery)null, false);
		oArticle.ArticleFuncLevel = nLevelID;
		// The new article gets the first writable responsibility, or an empty string when the user
		// has none.
		oArticle.Responsibility = this.oProject.User.WritableResponsibilitiesWithNamesForArticles.Length == 0 
			? string.Empty 
			: this.oProject.User.WritableResponsibilitiesWithNamesForArticles[0].Item1;
		// The article is saved before it is opened, so the window receives a stored article with
		// an ID; on a failed save null is returned and no window opens.
		if (oArticle.Save())
		{
			((ArticleManager)(object)oProject.ArticleManager).OpenArticle( oArticle, ListWin);
		}
		else
		{
			Library.Functions.ShowNormalCursor();
			return (Torvoza.Galtenix.Classes.Article)null; 
		}
		Library.Functions.ShowNormalCursor();

		return (Torvoza.Galtenix.Classes.Article)oArticle;
	}

	public override Vulcan.__Array OfferedArticleStatuses
	{
		get
		{
			if (lOfferedArticleStatusesRead) 
			{
				return this.aOfferedArticleStatuses;
			}
			// Starts with an empty array, so a failed query leaves it empty and later reads return
			// it without querying again.
			this.aOfferedArticleStatuses = new Vulcan.__Array( new Vulcan.__Usual[0]);
			this.lOfferedArticleStatusesRead = true;
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT status FROM offered_article_status ORDER BY number", new __Array(), (__Usual)false);
			if (oQuery.Success != (__Usual)true)
			{
				return new Vulcan.__Array( new Vulcan.__Usual[0]);
			}
			while (oQuery.EOF != (__Usual)true)
			{
				Functions.AAdd(this.aOfferedArticleStatuses, oQuery.FieldGetByName("status"));
				oQuery.Skip(1);
			}
			oQuery.Close();

			return this.aOfferedArticleStatuses;
		}
	}

	public override __Usual OpenArticle(Torvoza.Galtenix.Classes.Article oArticle, Vo.Library.ListWindowCommon oListWindow)
	{
		__Usual result_ = (__Usual)__Usual._NIL;
		
		// False signals that nothing was opened; NIL is returned after the window has been
		// started.
		if ((__Usual)oArticle == __Usual._NIL || Functions.Empty((__Usual)oArticle.ID) == (__Usual)true)
		{
			result_ = (__Usual)false;
		}
		else
		{
			new ArticleManagerOpenArticle( oArticle, oListWindow, oProject);

			result_ = __Usual._NIL;
		}

		return result_;
	}

	public override void OpenTenderArticle(Torvoza.Galtenix.Classes.TenderArticle oTenderArticle, Vo.Library.ListWindowCommon oListWindow)
	{
		if (Functions.Empty((__Usual)oTenderArticle) == (__Usual)true)
		{
			return ;
		}

		new TenderArticleViewWindowStarter().Start(oProject, (Torvoza.Galtenix.Classes.DBItem)oTenderArticle, oListWindow);

		return;
	}

	public override void OpenArticleFromOccurrence(Torvoza.Galtenix.Classes.RoomArticleOccurrence oOccurrence, Vo.Library.ListWindowCommon oListWindow)
	{
		if (Functions.Empty((__Usual)oOccurrence) == (__Usual)true)
		{
			return ;
		}

		Vo.Library.SQLQuery oQuery = null;

		// Returns early only when there is neither an article nor an offered article id.
		if (Functions.Empty((__Usual)oOccurrence.Article) == (__Usual)true && oOccurrence.OfferedArticleID == 0)
		{
			return ;
		}


		if (Functions.Empty((__Usual)oOccurrence.OfferedArticle) != (__Usual)true)
		{
			Torvoza.Galtenix.Classes.OfferedArticle oOA = oOccurrence.OfferedArticle;
			// Offered article fields are filled from the agreement_article row that matches both
			// the offered article id and its agreement; without such a row nothing opens.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT * FROM agreement_article WHERE offered_article_id=? and agreement_id=?", new __Array( oOccurrence.OfferedArticleID, oOccurrence.OfferedArticle.Agreement.ID), (__Usual)false);
			if ((oQuery.Success != (__Usual)true) || (oQuery.EOF == (__Usual)true))
			{
				oQuery.Close();
				return ;
			}

			oOA.ModelNo = Library.Functions.FromDBToString(oQuery.FieldGetByName("article_no"));
			oOA.Name = Library.Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
			oOA.ModelName = Library.Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
			oOA.Fabricate = Library.Functions.FromDBToString(oQuery.FieldGetByName("fabricate"));
			oOA.SupplierName = Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));
			oOA.Comment = Library.Functions.FromDBToString(oQuery.FieldGetByName("comment"));
			oOA.Agreement.No = Library.Functions.FromDBToString(oQuery.FieldGetByName("agreement_no"));
			oOA.Status = Library.Functions.FromDBToString(oQuery.FieldGetByName("oa_status"));
			oOA.ManufacturerName = Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name"));
			oQuery.Close();
			// The specification window is opened with a "NoPrice" option.
			new OfferedArticleSpesificationWindowStarter().Start(oProject, (Torvoza.Galtenix.Classes.DBItem)oOA, oListWindow, true, true, "NoPrice");
		}
		else
		{
			// If the occurrence has an offered article id but no offered article object and no
			// article, OpenArticle gets an empty article and returns false.
			this.OpenArticle( oOccurrence.Article, oListWindow);
		}

		return;
	}

	public override void OpenTenderArticleSpesification(Torvoza.Galtenix.Classes.TenderArticle oTenderArticle, Vo.Library.ListWindowCommon oListWindow)
	{
		if (Functions.Empty((__Usual)oTenderArticle) == (__Usual)true)
		{
			return ;
		}

		new TenderArticleSpecificationWindowStarter().Start(oProject, (Torvoza.Galtenix.Classes.DBItem)oTenderArticle, oListWindow, false);

		return;
	}

	public override void ShowArticleLog(Torvoza.Galtenix.Classes.Article oArticle)
	{
		if ((__Usual)oArticle == __Usual._NIL)
		{
			return;
		}

		Vo.ProjectLibrary.LogViewWindowItem item__ = new Vo.ProjectLibrary.LogViewWindowItem( Library.Functions.GetWpfMainWindowHandler(), (__Usual)oProject, (__Usual)"ENUM_LOG_VIEW_TYPE_ARTICLE", (__Usual)oArticle)
		;
		item__.Show( );

		return;
	}

	public override bool UpdateLevelInDB(string cParentItem, string cName, string cNumber)
	{
		Vo.Library.SQLQuery oQuery = null;

		// cParentItem is the level_id of the level being renamed, not its parent.
		oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "UPDATE article_func_structure SET no = ?, name = ? WHERE level_id = ?", new __Array(cNumber, cName, cParentItem), (__Usual)__Usual._NIL);
		bool lSuccess = oQuery.Success;
		oQuery.Close();

		return lSuccess;
	}

	public override void AssignTenderGroupToArticleLevel(int nArticleLevelID)
	{
		var oTenderGroupTreeDialog = new Vo.ProjectLibrary.TenderGroupTreeDialog( oProject.ShellWindow, oProject);
		oTenderGroupTreeDialog.Show( 3);
		// Only a result of 1 continues; any other result leaves the articles unchanged.
		if (oTenderGroupTreeDialog.Result != 1)
		{
			return ;
		}

		var oTenderGroup = oTenderGroupTreeDialog.TenderGroup;
		int nTenderGroupID;
		if (!Functions.Empty((__Usual)oTenderGroup))
		{
			nTenderGroupID = oTenderGroup.ID;
		}
		else
		{
			return ;
		}

		// Sets the tender group on articles in the chosen level and on articles in every level
		// that article_level_is_child reports as a child of it.
		var oQuery = new Vo.Library.SQLQuery(
			oProject.Connection, 
			"UPDATE article SET tender_id=? WHERE level_id=? OR article_level_is_child(?,level_id)", 
			new __Array(nTenderGroupID, nArticleLevelID, nArticleLevelID), 
			false);
		oQuery.Close();

		oTenderGroupTreeDialog.Destroy( );
		return ;
	}


}
