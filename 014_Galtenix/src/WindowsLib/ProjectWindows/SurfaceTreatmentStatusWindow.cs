/*
 * Holds window and tree-item classes for room surface treatment and IFC level trees.
 * SurfaceTreatmentStatusWindow is a tab page that adds an info drawer to its controls and accepts
 * every load. SurfaceTreatmentWindow turns its input into a room, loads that room into its flat
 * window, sets the caption and toolbar, and passes copy, log and close requests on to the room
 * manager or flat window. IfcInfoLevelItem and IfcCompareLevelItem are level items with no
 * database backing: their label is their name, and load and save both report failure.
 */
using System.ServiceModel;
using System.Windows.Forms.Integration;
using Vulcan.VO;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using Vo.ProjectLibrary;
using Vo.Library;
using Language = Torvoza.Galtenix.Language.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Vulcan;
namespace WindowsLib.ProjectWindows
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class SurfaceTreatmentStatusWindow : TabDialogPage
	{
		public SurfaceTreatmentStatusWindow(params Vulcan.__Usual[] args) : base(args) { }

		public InfoWindowDrawer oInfoWindow;
		[ClipperCallingConvention(new string[] { })]
		public override void DrawControls(params __Usual[] _)
		{
			base.DrawControls();
			// The drawer sits at point 0,0 of this page and is created after the base controls are
			// drawn; each call replaces the previous drawer in the field.
			this.oInfoWindow = new InfoWindowDrawer(__Usual.op_Implicit(this), (__Usual) new Point((__Usual) 0, (__Usual) 0), (__Usual) true);
		}

		public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
		{
			// Both arguments are ignored and the result is always success, so callers never see
			// this page fail to load.
			return true;
		}

	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class SurfaceTreatmentWindow : NextPrevSplitWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject): the room manager its copy, delete and log commands go through. The flat
		/// window the room's finishes are edited in is the kind's (room or standard room).
		/// </summary>
		public SurfaceTreatmentWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// oProject is read after base(args) has run, so the base constructor must already have
			// set it.
			this.oRoomManager = (RoomManager) this.oProject.RoomManager;
		}

		protected AbstractRoom oRoom;
		protected RoomManager oRoomManager;
		protected SurfaceTreatmentFlatWindow oFlatWindow;
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddDynamicField(params __Usual[] _)
		{
			this.oFlatWindow.AddGroupElements((__Usual) 0);
		}

		/// <summary>
		/// Accepts a numeric id, a room, or an IFC space. An IFC space with an empty Room leaves
		/// oRoom null, so the result is false and the flat window is left untouched. A number goes
		/// through CreateDbItemFromId, which returns null here, so numeric input also yields false
		/// unless a subclass overrides that method.
		/// </summary>
		public override bool FillDataSavingFirst(__Usual xIn)
		{
			AbstractRoom oRoom = null;
			if (VulcanRTFuncs.Functions.IsNumeric(xIn))
			{
				oRoom = this.CreateDbItemFromId((int) xIn);
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xIn), "ABSTRACTROOM"))
			{
				oRoom = (AbstractRoom) __Usual.ToObject(xIn);
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xIn), "IFCSPACE"))
			{
				IfcSpace oIfcSpace = (IfcSpace) __Usual.ToObject(xIn);
				if (!VulcanRTFuncs.Functions.Empty((__Usual) (object) oIfcSpace.Room))
				{
					oRoom = oIfcSpace.Room;
				}
			}
			bool lLoaded = default(bool);
			if (VulcanRTFuncs.Functions.Empty((__Usual) (object) oRoom))
			{
				lLoaded = false;
			}
			else
			{
				// Passing true asks the flat window to save first before it switches to this room.
				lLoaded = this.Load((DBItem) oRoom, true);
			}
			return lLoaded;
		}

		public virtual bool Load(DBItem oRoom, bool lSaveFirst)
		{
			this.oRoom = (AbstractRoom) oRoom;
			this.Caption = (__Usual) (Language.GetLang("LANG_ROOM_SURFACE_TREATMENT")+": "+this.oRoom.RoomFunctionNumber);
			bool lReturn = this.oFlatWindow.Load((DBItem) this.oRoom, lSaveFirst);
			// Toolbar state is refreshed only after the flat window has loaded the new room.
			this.DisableEnableToolBarItems();
			return lReturn;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void Copy(params __Usual[] _)
		{
			this.oRoomManager.CopyRoomSurfaceTreatmentTo((AbstractRoom) this.oRoom);
		}

		public virtual AbstractRoom Room
		{
			get
			{
				return this.oRoom;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void CopyFrom(params __Usual[] _)
		{
			if (this.oRoomManager.CopyRoomSurfaceTreatmentFrom((AbstractRoom) this.oRoom))
			{
				// The room is reloaded only when the copy reports success. False skips saving
				// first, so the copied finishes are shown as they were stored.
				this.Load((DBItem) this.oRoom, false);
			}
		}

		public virtual AbstractRoom CreateDbItemFromId(int nId)
		{
			return null;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual QueryClose(params __Usual[] _)
		{
			// The event is the first argument; when no argument is given, a default usual is
			// passed on instead.
			__Usual oEvent = (_ != null && _.Length>=1 ? _[0] : default(__Usual));
			return this.oFlatWindow.QueryClose(oEvent);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowRoomLogWindow(params __Usual[] _)
		{
			this.oRoomManager.ShowRoomLog((AbstractRoom) this.oRoom);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowRoomSurfaceTreatmentLogWindow(params __Usual[] _)
		{
			this.oRoomManager.ShowRoomSurfaceTreatmentLog((AbstractRoom) this.oRoom);
		}

	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class IfcCompareLevelItem : IfcInfoLevelItem
	{
		public IfcCompareLevelItem(__Usual cName, __Usual oProject, __Usual cStrId) : base(cName, oProject, cStrId) { }

		public virtual __Array Items
		{
			get
			{
				// Each read returns a new, empty array.
				return new __Array();
			}
		}

		public override string TypeText
		{
			get
			{
				return Language.GetLang("LANG_IFC_COMPARE_DB_AND_MODEL");
			}
		}

	}

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class IfcInfoLevelItem : LevelItem
	{
		/// <summary>VO's form (name, project, string id), as RoomLevelTreeWindow and ZoneTreeView create the IFC levels; no database id.</summary>
		public IfcInfoLevelItem(__Usual cName, __Usual oProject, __Usual cStrId) : base(0, (string)cName, (Project)__Usual.ToObject(oProject))
		{
			this.cStrId = (string)cStrId;
		}

		public override string Label
		{
			get
			{
				return this.cName;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			// Returning false means these items are never filled from a query.
			return false;
		}

		public override bool Save()
		{
			return false;
		}

	}

}
