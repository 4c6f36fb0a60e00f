/*
 * Forms the tree level for one group element of the function program. It reaches its note and
 * images through a room level item that must be set beforehand. The note is created on first read
 * and saved only when changed. The icons show whether images exist and whether a non-empty note is
 * loaded.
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
public class GroupElementCacheContainerLevel : GUICacheContainerLevel

{
	public GroupElementCacheContainerLevel(DynDataCache oGUICache, Project oProject) : base(oGUICache, oProject)
	{
	}

	protected FunctionProgramElementNote oNote;

	/// <summary>
	/// Must be set through RoomLevelItem before Note, NewImageObject or Images is read, because all
	/// three use it without a check.
	/// </summary>
	protected AbstractRoomLevel oRoomLevelItem;

	protected bool lHasImages;

	public virtual AbstractRoomLevel RoomLevelItem
	{
		set
		{
			oRoomLevelItem = value;
		}
	}

	/// <summary>
	/// The constructor accepts any cache, but this cast fails unless the level was built with a
	/// group element cache.
	/// </summary>
	public virtual GroupElementCache GroupElementCache
	{
		get
		{
			var oGEC = (GroupElementCache)oGUICache;
			return oGEC;
		}
	}

	public virtual bool HasImages
	{
		get
		{
			return lHasImages;
		}
		set
		{
			lHasImages = value;
		}
	}

	public virtual FunctionProgramElementNote Note
	{
		set
		{
			oNote = value;
		}
		// The first read asks the room level item for a new note on this group element. Later
		// reads return the same object.
		get
		{
			if(Functions.Empty(__Usual.op_Implicit(oNote)))
			{
				oNote = oRoomLevelItem.NewFunctionProgramElementNote(GroupElementCache);
			}
			return oNote;
		}
	}

	public override DBItemPicture NewImageObject
	{
		get
		{
			// The room level's picture must be one that can carry a group element; it is tagged
			// with this element before being returned.
			var oPicture = (DBItemPictureWithGUICacheElement)oRoomLevelItem.NewImageObject;
			oPicture.GroupElementCache = GroupElementCache;
			return oPicture;
		}
	}

	public override __Array Images
	{
		get
		{
			return oRoomLevelItem.GetImagesForGroupElement(GroupElementCache);
		}
	}

	/// <summary>
	/// Succeeds without writing when no note was ever read or the note is unchanged; otherwise it
	/// returns the note's own save result.
	/// </summary>
	public override bool Save()
	{
		var lOK = true;
		if(!Functions.Empty(__Usual.op_Implicit(oNote)))
		{
			if(oNote.HasChanged)
			{
				lOK = oNote.Save();
			}
		}
		return lOK;
	}

	public override int StateImageIndex
	{
		get
		{
			if(lHasImages)
			{
				return 1; //Image Stateimage
			}
			else
			{
				return 0;
			}
		}
	}

	public override int TreeImageIndex
	{
		get
		{
			// Reads the field rather than the Note property, so drawing the icon never creates a
			// note. Icon 4 shows only for a loaded note with text.
			if(!Functions.Empty(__Usual.op_Implicit(oNote)) && !Functions.Empty(oNote.Note))
			{
				return 4; //Note Icon
			}
			return 3; //GE Icon
		}
	}
}
}
