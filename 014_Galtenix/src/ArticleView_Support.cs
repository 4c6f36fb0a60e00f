/*
 * Caches one filter per article view type and works out which view type applies to an article from
 * its functional level. Rows from article_func_structure are loaded into a dictionary keyed by
 * level ID, each row holding its parent (-1 for a root) and its own view type. A level with no
 * view type inherits the nearest ancestor's. GetViewFilter maps an article's level to a view type
 * and returns the cached ArticleViewFilter for it, creating one on first use. The Notify methods
 * drop cached filters or mark the level data stale so a later lookup reloads it.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vo.Library;
using Torvoza.Galtenix.ProjectLibrary;

public class ArticleViewFilter : Vo.ProjectLibrary.DynamicCacheFilter
{
    public ArticleViewFilter(Torvoza.Galtenix.Classes.Project oProject) : base(oProject, "article_view")
    {
    }

    /// <summary>
    /// Stores the item and reports success without checking the item.
    /// </summary>
    public sealed override bool SetItem(Torvoza.Galtenix.Classes.DBItem oItem)
    {
        this.oItem = oItem;
        return true;
    }
}

public class ArticleViewFilterManager : IViewFilterManager
{
    private Torvoza.Galtenix.Classes.Project oProject;
    /// <summary>
    /// Maps a level ID to its row of level data. Only LoadLevelData fills it.
    /// </summary>
    private Dictionary<int, LevelData> oLevelDataDict;
    /// <summary>
    /// Maps a view type name to its cached filter. The Notify methods remove entries, and
    /// GetViewFilter rebuilds them when next asked.
    /// </summary>
    private Dictionary<string, IDynamicCacheFilter> oViewType2FilterDict;
    /// <summary>
    /// Stays false until a load succeeds, and is reset by NotifyViewFilterSet, Renamed and Removed
    /// so the next lookup reloads.
    /// </summary>
    private bool lLevelDataLoaded;

    public ArticleViewFilterManager(Torvoza.Galtenix.Classes.Project oProject)
    {
        this.oProject = oProject;
        oLevelDataDict = new Dictionary<int, LevelData>();
        oViewType2FilterDict = new Dictionary<string, IDynamicCacheFilter>();
    }

    public virtual List<string> GetAllViewTypes(params __Usual[] args)
    {
        List<string> result;
        SQLQuery oSQLQuery;
        List<string> theList = new List<string>();

        oSQLQuery = new SQLQuery(this.oProject.Connection, "SELECT type FROM article_view_type ORDER BY type", (__Array)null, (__Usual)false);
        // If the query fails, the empty list is returned.
        if (oSQLQuery.Success)
        {
            while (!oSQLQuery.EOF)
            {
                theList.Add(oSQLQuery.FieldGetStringByName("type"));
                oSQLQuery.Skip(1);
            }
        }

        result = theList;
        return result;
    }

    public virtual void NotifyViewFilterSet()
    {
        // Only marks the level data stale; cached filters stay until a change, rename or removal
        // drops them.
        lLevelDataLoaded = false;
    }

    public virtual IDynamicCacheFilter GetViewFilter(Torvoza.Galtenix.Classes.Article oArticle)
    {
        IDynamicCacheFilter result;
        ArticleViewFilter oCacheFilter;
        string cViewType;
        cViewType = "";

        if (oArticle == null)
        {
            return null;
        }

        cViewType = this.GetViewTypeForArticleLevel(oArticle.ArticleFuncLevel);

        // An empty view type means neither the level nor any ancestor has one, so the article gets
        // no filter.
        if (VulcanRTFuncs.Functions.Empty((__Usual)cViewType))
        {
            result = null;
        }
        else if (oViewType2FilterDict.ContainsKey(cViewType))
        {
            result = oViewType2FilterDict[cViewType];
        }
        else
        {
            oCacheFilter = new ArticleViewFilter(this.oProject);
            oCacheFilter.SetViewType(cViewType);
            oViewType2FilterDict.Add(cViewType, oCacheFilter);
            result = oCacheFilter;
        }
        return result;
    }

    public virtual IDynamicCacheFilter GetViewFilter(List<Torvoza.Galtenix.Classes.Article> oArticles)
    {
        IDynamicCacheFilter result;
        DynamicCacheFilterCollection oUniqueFilters;
        Torvoza.Galtenix.Classes.Article oArticle;
        List<string> oUsedViewTypes = new List<string>();
        IDynamicCacheFilter oCacheFilter;

        if (oArticles == null)
        {
            return null;
        }

        // A single article returns its own filter directly, which may be null. An empty list goes
        // through the else branch and yields an empty collection.
        if (oArticles.Count == 1)
        {
            oArticle = oArticles[0];
            return this.GetViewFilter(oArticle);
        }
        else
        {
            oUniqueFilters = new DynamicCacheFilterCollection();
            for (int x = 0; x < oArticles.Count; x++)
            {
                oArticle = oArticles[x];
                oCacheFilter = this.GetViewFilter(oArticle);

                if (oCacheFilter == null)
                {
                    continue;
                }

                // Articles with the same view type share the cached filter, so the collection gets
                // each view type once. Articles without a filter are skipped.
                if (!oUsedViewTypes.Contains(oCacheFilter.ViewType))
                {
                    oUniqueFilters.AddFilter(oCacheFilter);
                    oUsedViewTypes.Add(oCacheFilter.ViewType);
                }
            }

            result = oUniqueFilters;
            return result;
        }
    }

    public virtual void NotifyViewFilterChanged(IDynamicCacheFilter oFilter)
    {
        if (oViewType2FilterDict.ContainsKey(oFilter.ViewType))
        {
            oViewType2FilterDict.Remove(oFilter.ViewType);
        }
    }

    public virtual void NotifyViewFilterRenamed(string cOldViewType, string cNewViewType)
    {
        this.lLevelDataLoaded = false;

        // Only the old name is dropped. A filter under the new name is created when a level next
        // resolves to it.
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
        // Walks up the parents until it finds a level with a view type. For example, level 7 with
        // no view type and parent 3 whose view type is "A" yields "A", while reaching a root
        // (parent -1) with none yields an empty string.
        if (!VulcanRTFuncs.Functions.Empty((__Usual)oData.ViewType))
        {
            return oData.ViewType;
        }

        if (oData.ParentLevelID == -1)
        {
            return string.Empty;
        }

        LevelData oParent = this.oLevelDataDict[oData.ParentLevelID];
        return this.FindViewTypeForLevel(oParent);
    }

    private string GetViewTypeForArticleLevel(int nLevelID)
    {
        string result;

        if (!this.lLevelDataLoaded)
        {
            // A failed load returns an empty view type, which GetViewFilter turns into no filter.
            if (!this.LoadLevelData())
            {
                return "";
            }
        }

        // An unknown level ID triggers one reload, which covers levels added since the last load.
        // If the ID is still missing, it throws.
        if (!this.oLevelDataDict.ContainsKey(nLevelID))
        {
            this.LoadLevelData();

            if (!this.oLevelDataDict.ContainsKey(nLevelID))
            {
                throw new Exception(string.Format("Could not find level data for level with ID: {0}", nLevelID));
            }
        }

        LevelData oData = oLevelDataDict[nLevelID];
        result = this.FindViewTypeForLevel(oData);

        return result;
    }

    private bool LoadLevelData()
    {
        // coalesce turns a null parent into -1, the root marker where FindViewTypeForLevel stops.
        SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection, "SELECT level_id, coalesce(parent, -1) AS parent, view_type FROM article_func_structure", new __Array(new __Usual[0]), (__Usual)false);
        if (!oSQLQuery.Success)
        {
            return false;
        }

        // The dictionary is cleared only after the query succeeds, so a failed reload keeps the
        // previous data.
        this.oLevelDataDict.Clear();
        while (!oSQLQuery.EOF)
        {
            LevelData oLevel = new LevelData(oSQLQuery.FieldGetIntByName("level_id"), oSQLQuery.FieldGetIntByName("parent"), oSQLQuery.FieldGetStringByName("view_type"));
            int nLevelID = oLevel.LevelID;

            this.oLevelDataDict.Add(nLevelID, oLevel);
            oSQLQuery.Skip(1);
        }

        oSQLQuery.Close();
        this.lLevelDataLoaded = true;
        return true;
    }
}

/// <summary>
/// Immutable row of article_func_structure: the level ID, the parent level ID (-1 for a root) and
/// the level's own view type, which may be empty.
/// </summary>
internal class LevelData
{
    private int nLevelID;
    private int nParentLevelID;
    private string cViewType = "";

    public LevelData(int nLevelID, int nParentLevelID, string cViewType)
    {
        this.nLevelID = nLevelID;
        this.nParentLevelID = nParentLevelID;
        this.cViewType = cViewType;
    }

    public virtual int LevelID
    {
        get
        {
            return nLevelID;
        }
    }

    public virtual string ViewType
    {
        get
        {
            return cViewType;
        }
    }

    public virtual int ParentLevelID
    {
        get
        {
            return nParentLevelID;
        }
    }
}
