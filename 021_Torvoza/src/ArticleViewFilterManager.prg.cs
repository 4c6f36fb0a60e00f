/*
 * Maps articles to cached view filters through the article function level tree. Each level row
 * carries an optional view type and a parent. A level without its own type inherits the nearest
 * ancestor's type, and a chain that ends at a root with no type yields no filter. Level rows are
 * loaded lazily into a dictionary and reloaded after a filter is set, renamed or removed. Filters
 * are created once per view type and dropped from the cache when they are changed, renamed or
 * removed.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Vo.Library;
[StructLayout(LayoutKind.Auto)]
public class ArticleViewFilterManager : IViewFilterManager
{
	
	private Project oProject;
	
	/// <summary>
	/// Maps a level id to its row; a parent of -1 marks a root, produced by the coalesce in
	/// LoadLevelData.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, LevelData> oLevelDataDict;
	
	/// <summary>
	/// One filter per view type name, shared by every article whose level resolves to that type.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, IDynamicCacheFilter> oViewType2FilterDict;
	
	/// <summary>
	/// Reset by the Notify methods so that the next lookup queries the levels again.
	/// </summary>
	private bool lLevelDataLoaded;
	
	public ArticleViewFilterManager(Project oProject)
	{
		this.oProject = oProject;
		this.oLevelDataDict = new System.Collections.Generic.Dictionary<int, LevelData>();
		this.oViewType2FilterDict = new System.Collections.Generic.Dictionary<string, IDynamicCacheFilter>();
	}
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual System.Collections.Generic.List<string> GetAllViewTypes(params __Usual[] _args)
	{
		System.Collections.Generic.List<string> result;
		System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>();
		// Rows come sorted by type; a failed query gives an empty list.
		SQLQuery sql = new SQLQuery(this.oProject.Connection, "SELECT type FROM article_view_type ORDER BY type", null, false);
		if (sql.Success)
		{
			while (!sql.EOF)
			{
				lst.Add(sql.FieldGetStringByName("type"));
				sql.Skip(1);
			}
		}
		result = lst;
		return result;
	}
	
	public virtual void NotifyViewFilterSet()
	{
		this.lLevelDataLoaded = false;
	}
	
	/// <summary>
	/// Returns null for an empty article or for a level with no view type. Example: two articles
	/// whose levels both inherit view type A get the same filter object, created on the first call.
	/// </summary>
	public virtual IDynamicCacheFilter GetViewFilter(Article oArticle)
	{
		IDynamicCacheFilter result;
		string cViewType = "";
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oArticle)))
		{
			result = null;
		}
		else
		{
			cViewType = this.GetViewTypeForArticleLevel(oArticle.ArticleFuncLevel);
			if (VulcanRTFuncs.Functions.Empty(cViewType))
			{
				result = null;
			}
			else if (this.oViewType2FilterDict.ContainsKey(cViewType))
			{
				result = this.oViewType2FilterDict[cViewType];
			}
			else
			{
				ArticleViewFilter oFilter = new ArticleViewFilter(this.oProject);
				oFilter.SetViewType(cViewType);
				this.oViewType2FilterDict.Add(cViewType, oFilter);
				result = oFilter;
			}
		}
		return result;
	}
	
	public virtual IDynamicCacheFilter GetViewFilter(System.Collections.Generic.List<Article> oArticles)
	{
		IDynamicCacheFilter result;
		if (oArticles == null)
		{
			result = null;
		}
		else if (oArticles.Count == 1)
		{
			Article oArticle = oArticles[0];
			result = this.GetViewFilter(oArticle);
		}
		else
		{
			global::Torvoza.Galtenix.ProjectLibrary.DynamicCacheFilterCollection multiFilter = new global::Torvoza.Galtenix.ProjectLibrary.DynamicCacheFilterCollection();
			System.Collections.Generic.List<string> lstReg = new System.Collections.Generic.List<string>();
			// Filters are merged by view type. Ten articles at levels resolving to A and B give a
			// collection of two filters, and articles resolving to nothing are skipped. An empty
			// list yields an empty collection, not null.
			for (int progressIndicator = 0; progressIndicator <= oArticles.Count - 1; progressIndicator++)
			{
				Article oArticle = oArticles[progressIndicator];
				IDynamicCacheFilter oFilter = this.GetViewFilter(oArticle);
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFilter)))
				{
					if (!lstReg.Contains(oFilter.ViewType))
					{
						multiFilter.AddFilter(oFilter);
						lstReg.Add(oFilter.ViewType);
					}
				}
			}
			result = multiFilter;
		}
		return result;
	}
	
	public virtual void NotifyViewFilterChanged(IDynamicCacheFilter oFilter)
	{
		// Unlike rename and remove, this leaves the level data loaded; the next GetViewFilter for
		// that type builds a new filter.
		if (this.oViewType2FilterDict.ContainsKey(oFilter.ViewType))
		{
			this.oViewType2FilterDict.Remove(oFilter.ViewType);
		}
	}
	
	public virtual void NotifyViewFilterRenamed(string cOldViewType, string cNewViewType)
	{
		this.lLevelDataLoaded = false;
		if (this.oViewType2FilterDict.ContainsKey(cOldViewType))
		{
			this.oViewType2FilterDict.Remove(cOldViewType);
		}
	}
	
	public virtual void NotifyViewFilterRemoved(string cViewType)
	{
		this.lLevelDataLoaded = false;
		if (this.oViewType2FilterDict.ContainsKey(cViewType))
		{
			this.oViewType2FilterDict.Remove(cViewType);
		}
	}
	
	private string FindViewTypeForLevel(LevelData oData)
	{
		string result;
		// The recursion climbs parents until it reaches a level with a view type or a root (-1).
		// Example: level 7 with no type under level 3 with type X resolves to X. A parent id that
		// is absent from the dictionary makes the indexer throw KeyNotFoundException.
		if (!VulcanRTFuncs.Functions.Empty(oData.ViewType))
		{
			result = oData.ViewType;
		}
		else if (oData.ParentLevelID == -1)
		{
			result = string.Empty;
		}
		else
		{
			LevelData oParentData = this.oLevelDataDict[oData.ParentLevelID];
			result = this.FindViewTypeForLevel(oParentData);
		}
		return result;
	}
	
	private string GetViewTypeForArticleLevel(int nLevelID)
	{
		string result;
		// A failed load returns an empty type, which GetViewFilter turns into null.
		if (!this.lLevelDataLoaded)
		{
			if (!this.LoadLevelData())
			{
				result = "";
				return result;
			}
		}
		// An unknown id triggers one reload, so a level created after the cache was filled is
		// found without a Notify call.
		if (!this.oLevelDataDict.ContainsKey(nLevelID))
		{
			this.LoadLevelData();
			if (!this.oLevelDataDict.ContainsKey(nLevelID))
			{
				throw new Exception(string.Format("Could not find level data for level with ID: {0}", nLevelID));
			}
		}
		LevelData oData = this.oLevelDataDict[nLevelID];
		result = this.FindViewTypeForLevel(oData);
		return result;
	}
	
	private bool LoadLevelData()
	{
		bool result;
		SQLQuery sql = new SQLQuery(this.oProject.Connection, "SELECT level_id, coalesce(parent, -1) AS parent, view_type FROM article_func_structure", new __Array(new __Usual[0]), false);
		if (!sql.Success)
		{
			result = false;
		}
		else
		{
			// The dictionary is cleared only after a successful query, so a failed reload keeps
			// the previous rows.
			this.oLevelDataDict.Clear();
			while (!sql.EOF)
			{
				LevelData oData = new LevelData(sql.FieldGetIntByName("level_id"), sql.FieldGetIntByName("parent"), sql.FieldGetStringByName("view_type"));
				// A duplicate level_id row would make Add throw.
				this.oLevelDataDict.Add(oData.LevelID, oData);
				sql.Skip(1);
			}
			sql.Close();
			this.lLevelDataLoaded = true;
			result = true;
		}
		return result;
	}
}
