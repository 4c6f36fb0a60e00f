/*
 * Forms a tree level that stands for one function-program cache rather than a database record. It
 * keeps a separate list of child levels that are parented to it but not added as normal children.
 * It can build a filter limited to its own cache. Load and Save have no record to work on and both
 * report false.
 */
using System.Collections.Concurrent;

using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Library;
using Domain;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using TaskDialogInterop;
using Domain.DynGui;
using Languages;
using Infrastructure;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;


namespace renraVo
{
public class GUICacheContainerLevel : LevelItem

{
	protected DynDataCache oGUICache;

	/// <summary>
	/// Children kept apart from the normal child list. AppendChildNotAdded sets their Parent all
	/// the same.
	/// </summary>
	protected __Array aNotAddedChildren;

	/// <summary>
	/// A tree level for one cache (flag, group or element): no record of its own, its text is the
	/// cache's label (the top level has no cache).
	/// </summary>
	public GUICacheContainerLevel(DynDataCache oGUICache, Project oProject) : base(0, oGUICache?.Label ?? "", oProject)
	{
		this.oGUICache = oGUICache;
		aNotAddedChildren = new __Array(new __Usual[0]);
	}

	public virtual LevelItem AppendChildNotAdded(LevelItem oItem)
	{
		Functions.AAdd(aNotAddedChildren, __Usual.op_Implicit(oItem));
		oItem.Parent = this;
		return oItem;
	}

	/// <summary>
	/// ADel shifts the later entries down and leaves a NIL in the last slot; ASize then drops that
	/// slot. Returns false when the item is not in the list.
	/// </summary>
	public virtual bool RemoveChildNotAdded(LevelItem oItem)
	{
		var i = Functions.AScan(aNotAddedChildren, __Usual.op_Implicit(oItem));
		if(i != 0)
		{
			Functions.ADel(aNotAddedChildren, (uint)i);
			Functions.ASize(aNotAddedChildren, (uint)(Functions.ALen(aNotAddedChildren)-1));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds a fresh filter on each read, holding only this level's cache, so it keeps that cache
	/// and whatever lies under or above it. Returns null when there is no cache, as for the top
	/// level.
	/// </summary>
	public virtual SimpleDynCacheFilter CacheFilter
	{
		get
		{
			if(Functions.Empty(__Usual.op_Implicit(oGUICache)))
			{
				return null;
			}
			var cs = new SimpleDynCacheFilter(oProject, "");
			cs.Add(oGUICache);
			return cs;
		}
	}

	public override string Label
	{
		get
		{
			// An empty name gives a single space rather than an empty label.
			if(Functions.Empty(cName))
			{
				return " ";
			}
			return cName;
		}
	}

	/// <summary>
	/// There is no record to read, so a query load always fails.
	/// </summary>
	public override bool Load(SQLQuery oQuery)
	{
		bool lOK;
		lOK = false;
		return lOK;
	}

	public virtual __Array ChildrenNotAdded
	{
		get
		{
			return aNotAddedChildren;
		}
	}

	public virtual DynDataCache GUICache
	{
		get
		{
			return oGUICache;
		}
	}

	public override int TreeImageIndex
	{
		get
		{
			return 2; // Level package
		}
	}

	/// <summary>
	/// There is nothing to write, so Save always reports false.
	/// </summary>
	public override bool Save()
	{
		var lOK = false;
		return lOK;
	}
}
}
