/*
 * Shows a project's function program as one sub window per flag, loaded for either a room level or
 * the project's top item. The constructor keeps the owning top window and copies the project's
 * cached flags into an array. The flag lookup uses that array's order to find the matching sub
 * window. Load picks a field data manager by item type, applies the user's room rights and sets
 * the caption. Removing a group element goes to the flag's sub window, then the window is re-laid
 * out; removals reported from below are passed up to the top window.
 */
using System.Collections.Concurrent;

using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Library;
using Domain;
using RoomLevel = Torvoza.Galtenix.Classes.RoomLevel;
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
using FunctionProgramTopWindow = galteNix2.FunctionProgramTopWindow;
using galteNixRightsEnum = Domain.PermissionLevel;


namespace renraVo
{
public class FunctionProgramWindow : FlatFlagWindow

{
	/// <summary>
	/// VO's Init(oOwner, oProject) as FunctionProgramTopWindow._SetEditLayout makes it: the top window the removals
	/// are reported to, and one sub window per flag of the project's function program (_GetSubWinForFlag finds them
	/// in this order).
	/// </summary>
	public FunctionProgramWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The first argument must be the owning top window; the cast fails if it is anything else.
		oTopWindow = (FunctionProgramTopWindow)__Usual.ToObject(args[0]);
		// oProject is read here, so the base constructor must already have set it from the
		// arguments.
		aFlagCaches = Library.Functions.ToVoArray(oProject.FunctionProgramWindowCache.Flags);
	}

	protected FunctionProgramTopWindow oTopWindow;

	/// <summary>
	/// Takes the 1-based position of the flag number in aFlagCaches and returns the sub window at
	/// the same position in aSubWindows. For example, a flag found third gives aSubWindows[3].
	/// </summary>
	public virtual FlatFlagSubWindow _GetSubWinForFlag(string cFlagNo)
	{
		uint i = 0;
		if(Functions.Empty(cFlagNo))
		{
			return null;
		}
		for(uint j = 1; j <= Functions.ALen(aFlagCaches); j++)
		{
			var oFC = (FlagCache)__Usual.ToObject(aFlagCaches[j]);
			if(oFC.FlagNo == cFlagNo)
			{
				i = j;
				break;
			}
		}
		// i stays 0 when no flag matches, and Empty(0) is true. A match past the end of
		// aSubWindows (third flag, two sub windows) is also treated as not found.
		if(Functions.Empty(i)|| i > Functions.ALen(aSubWindows))
		{
			Library.Functions.DebugOutput("ERROR - unable find sub window for flag no ", cFlagNo);
			return null;
		}
		return (FlatFlagSubWindow)__Usual.ToObject(aSubWindows[i]);
	}

	public virtual void LoadWithFilter(DBItem oItem, bool lSavingFirst, SimpleDynCacheFilter oFilter)
	{
		// The filter is stored in the inherited field before Load runs, so the load sees it.
		oDynamicCacheFilter = oFilter;

		Load(oItem, lSavingFirst);
	}

	public virtual void DrawControls()
	{
		base.DrawControls(nLabelWidth);
	}

	public override void GroupElementCacheRemoved(GroupElementCache oGEC)
	{
		// Forwards a removal reported by the base window to the owning top window.
		oTopWindow.RemoveGroupElement(oGEC, false);
	}

	/// <summary>
	/// The item type picks the field data manager. A room level is named "FullNo - Name"; a top
	/// item uses its own name. Any other item stops the load and returns false.
	/// </summary>
	public override bool Load(DBItem oItem, bool lSavingFirst)
	{
		RoomLevel oRoomLevel;
		var cName = "";
		if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVEL"))
		{
			oRoomLevel = (RoomLevel)oItem;
			cName = oRoomLevel.FullNo + " - " + oRoomLevel.Name;
			oFieldDataManager = new RoomLevelFieldDataManager(oProject);
		}
		else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVELTOPITEM"))
		{
			cName = oItem.Name;
			oFieldDataManager = new ProjectFieldDataManager(oProject);
		}
		else
		{
			Library.Functions.DebugOutput("ERROR: Unknown item in load - aborting load");
			return false;
		}
		// Rights above Editor hide the remove button. This is set before base.Load, which is
		// handed the properties.
		if(oProject.User.RoomRights > galteNixRightsEnum.Editor)
		{
			oProperties.lDrawRemoveButton = false;
		}
		else
		{
			oProperties.lDrawRemoveButton = true;
		}
		if(!base.Load(oItem, lSavingFirst))
		{
			return false;
		}
		// The read-only switch is applied only after a successful base load. A failed load returns
		// early and leaves the caption unchanged.
		if(oProject.User.RoomRights > galteNixRightsEnum.Editor)
		{
			SetReadOnly(true);
		}
		Caption = Language.GetLang("LANG_FUNCTION_PROGRAM") + ": " + cName;
		return true;
	}

	/// <summary>
	/// Returns false for a null element, a flag with no sub window, or a removal the sub window
	/// refuses.
	/// </summary>
	public virtual bool RemoveGroupElement(GroupElementCache oGEC)
	{
		if(Functions.Empty(__Usual.op_Implicit(oGEC)))
		{
			return false;
		}
		var oSubWin = _GetSubWinForFlag(oGEC.Group.Flag.FlagNo);
		if(!Functions.Empty(oSubWin))
		{
			if(((FlatFlagSubWindow)oSubWin).__RemoveGroupElementCache(oGEC))
			{
				// After a removal, the window is re-laid out starting from the changed sub
				// window's position.
				ResizeAndMove((uint)oSubWin.Position);
				return true;
			}
		}
		return false;
	}
}
}
