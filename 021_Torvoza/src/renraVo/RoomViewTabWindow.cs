using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using IOPath = System.IO.Path;
using System.Windows.Forms;
using Vulcan.Internal;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using VulcanRTFuncs;

namespace renraVo
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomViewTabWindow : DbItemTabWindow 
	{
		protected RoomViewWindow oViewWindow;
		protected string cCurrentLayout;
		protected RoomItemListWindow oRoomListWindow;
		private RoomLevelAreaWindow oRoomLevelArea;
		private StandardRoomSelectorWindow oStdRoomListWindow;

		public override bool _NeedToChangeLayout(string cLayout)
		{
			// Returning false leaves the current tabs as they are, so selecting another item of
			// the same kind does not rebuild them.
			if (cCurrentLayout == cLayout)
				return false;
			
			cCurrentLayout = cLayout;
			// Counts down from TabCount to 1 so deleting a tab never shifts the index of one not
			// yet visited. Every tab except ROOMLIST is removed, so the room list stays the fixed
			// first tab in every layout.
			for (int i = (int)oTabControl.TabCount; i >= 1; i--)
			{
				__Symbol symTab = oTabControl.GetTabPageSymName(i);
				if (symTab != new __Symbol("ROOMLIST"))
					oTabControl.DeleteTab(symTab);
			}

			return true;
		}

		public override void _SetRoomLevelLayout(params __Usual[] args)
		{
			if (!_NeedToChangeLayout("RoomLevel"))
				return;

			// Rights of 4 or more get no extra tabs here, only the room list. Values 3 and below
			// see the pages, and 3 sees pictures and documents read-only.
			if ((int)oProject.User.RoomRights < 4)
			{
				FunctionProgramTopWindow oFunctionProgramTopWindow = new FunctionProgramTopWindow(new IntPtr(0), oProject);
				oTabControl.AppendTab(new __Symbol("FUNCTIONPROGRAM"), Languages.Language.GetLang("LANG_FUNCTION_PROGRAM"), oFunctionProgramTopWindow, 0);
				PictureAndDocumentsTabPage oDocSheet = new PictureAndDocumentsTabPage(this, oProject);
				// A RoomRights value of exactly 3 opens the documents page read-only; 0 to 2 may
				// edit it.
				if((int)oProject.User.RoomRights > 2)
				{
					oDocSheet.SetReadOnly(true);
				}
				oTabControl.AppendTab(new __Symbol("ROOMLEVELPICTUREANDDOCUMENT"), Languages.Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"), oDocSheet, 0);
                oRoomLevelArea = new RoomLevelAreaWindow(this, oProject, oViewWindow);
				oTabControl.AppendTab(new __Symbol("ROOMLEVELAREA"), Languages.Language.GetLang("LANG_AREA"), oRoomLevelArea, 0);
				oTabControl.SelectAll();
			}
			
			// switch to first tab first
			oTabControl.SelectTab(new __Symbol("ROOMLIST"));
		}

		public override void _SetRoomListOnlyLayout(params __Usual[] args)
		{
			if (!_NeedToChangeLayout("RoomListOnly"))
				return;
		}

		// forward child window focus events
		public override void ChildGotFocus(__Symbol symChildInFocus, object oSelectedObject)
		{
			oViewWindow.ChildGotFocus(symChildInFocus, oSelectedObject);
		}

		//////////////////////////
		//                      //
		//  Methods for         //
		//  RoomView-Menu (MVW) //
		//                      //
		//////////////////////////
		public override void EditRFPNewWindow(params __Usual[] args)
		{
			RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
			oRoomManager.EditRFP((Torvoza.Galtenix.Classes.AbstractRoom)(object)oStdRoomListWindow.GetSelectedDBRecord(new __Usual[] {}), oStdRoomListWindow, true);
		}

        public override void OpenRoomArticleQuantityWindow(Domain.EquipmentListType oListType)
        {
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
            Torvoza.Galtenix.Classes.StandardRoom oStdRoom = (Torvoza.Galtenix.Classes.StandardRoom)(object)oStdRoomListWindow.GetSelectedDBRecord(new __Usual[] {});
            // Nothing opens when no standard room is selected, or when the room has no equipment
            // type above 0 for the requested list type.
            if (!Functions.Empty(oStdRoom))
			{
                if (oStdRoom.EquipmentTypeFor(oListType) > 0)
                oRoomManager.OpenRoomArticleQuantityWindow((Torvoza.Galtenix.Classes.AbstractRoom)oStdRoom, oStdRoomListWindow, oListType, false);
			}
        }

		public override void _SetZoneLayout(params __Usual[] args)
		{
			if (!_NeedToChangeLayout("zone"))			// first check if a new layout is needed
				return;

			// As in the room level layout, rights of 4 or more show only the room list.
			// oStdRoomListWindow is created only in this branch, and the standard room methods
			// below read its selected record.
			if ((int)oProject.User.RoomRights < 4)
			{
				RfpZoneDataTopWindow oRfpZoneDataTopWindow = new RfpZoneDataTopWindow(this, oProject);
				oStdRoomListWindow = new StandardRoomSelectorWindow(this, oProject, true);
				oTabControl.AppendTab(new __Symbol("STANDARDROOMLIST"), Languages.Language.GetLang("LANG_STANDARD_ROOMS"), oStdRoomListWindow, 0);
				oTabControl.AppendTab(new __Symbol("RFPZONEDATA"), Languages.Language.GetLang("LANG_RFP"), oRfpZoneDataTopWindow, 0);

				// switch to first tab first
				oTabControl.SelectTab(new __Symbol("ROOMLIST"));
			}
		}

		public override void RemoveStandardRoomFromGroup(params __Usual[] args)
		{
			oViewWindow.RemoveStandardRoomFromGroup((Torvoza.Galtenix.Classes.StandardRoom)(object)oStdRoomListWindow.GetSelectedDBRecord(new __Usual[] {}));
		}

		public override void _SetZoneTypeLayout(params __Usual[] args)
		{
			if (!_NeedToChangeLayout("zonetype"))			// first check if a new layout is needed
				return;

			ZoneTypeDetailWindow oZoneTypeDetailWindow = new ZoneTypeDetailWindow(this, oProject, oViewWindow);
			// Inserted at position 1 instead of appended, and the tab is shown to every user, with
			// no rights check.
			oTabControl.InsertTab(1, new __Symbol("ZONETYPEDETAIL"), Languages.Language.GetLang("LANG_ZONE_TYPE"), oZoneTypeDetailWindow, 0);

			// Unlike the other layouts, this one switches to its detail tab and not back to
			// ROOMLIST, then repaints it.
			oTabControl.SelectTab(new __Symbol("ZONETYPEDETAIL"));
			oZoneTypeDetailWindow.RePaint();
		}

		public override RoomItemListWindow RoomListWindow
		{
			get
			{
				return oRoomListWindow;
			}
		}
               
		public override void EditRFP(params __Usual[] args)
		{
			RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
			oRoomManager.EditRFP((Torvoza.Galtenix.Classes.AbstractRoom)(object)oStdRoomListWindow.GetSelectedDBRecord(new __Usual[] {}), oStdRoomListWindow, false);
		}

		public override string CurrentLayout
		{
			get
			{
				return cCurrentLayout;
			}
		}

		public override bool Load(params __Usual[] args)
		{
			__Usual oItem = __Usual._NIL;
			if ((args != null) && (args.Length > 0))
				oItem = args[0];

			__Usual lForceReload = __Usual._NIL;
			if ((args != null) && (args.Length > 1))
				lForceReload = args[1];

			string cHeading = "";
			Torvoza.Galtenix.Classes.SearchViewWindowResult oSearchResult = null;
			Icon oIcon = null;
			bool lResult = false;
			// Search level items are refused before anything else; the layout, heading and icon
			// stay as they are.
			if(VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "SEARCHLEVELITEM"))
			{
				return false;
			}
			else
			{
				bool lLoadResult = true;
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "LEVELITEM"))
				{
                    LevelItem oLevelData = (LevelItem)__Usual.ToObject(oItem);
					if (!Functions.Empty(oLevelData.TypeText))
						cHeading = oLevelData.TypeText + ": " + oLevelData.Label;
					else
						cHeading = oLevelData.Label;
				}
				// Level items also match one of the checks below. A LEVELITEM gets its heading
				// here, and the layout is chosen afterwards.
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ABSTRACTROOMLEVEL"))
				{
					_SetRoomLevelLayout();
				}
				else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONE"))
				{
					oIcon = new Icon(new Resource_IDT_ZONES(), __Usual._NIL, 32, 32);
					_SetZoneLayout();
				}
				else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONETOPITEM"))
				{
					// The zone top item hides the tabs and skips loading, yet still falls through
					// to update the status bar, heading and icon.
					TabControl.Hide();
                    lLoadResult = false;
				}
				else if(VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONETYPE"))
				{
					oIcon = new Icon(new Resource_IDT_ZONES(), __Usual._NIL, 32, 32);
					_SetZoneTypeLayout();
				}
				else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "SEARCHVIEWWINDOWRESULT"))
				{
					oSearchResult = (Torvoza.Galtenix.Classes.SearchViewWindowResult)__Usual.ToObject(oItem);
					cHeading = Languages.Language.GetLang("LANG_SEARCH") + ": " + oSearchResult.WhereConditionDescription;
					oIcon = new Icon(new Resource_IDT_FIND(), __Usual._NIL, 32, 32);
					_SetRoomListOnlyLayout();
				}
				else
				{
					// Any item type not listed above shows an error, logs the call stack and
					// returns false without touching the tabs.
					new ErrorBox(__Usual._NIL, "Load with unknown item in RoomViewTabWindow:Load()" + Functions.AsString(oItem)).Show();
					Library.Functions.DebugCallStack();
					return false;
				}

				if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ZONETOPITEM"))
                    oTabControl.Show();

				if(lLoadResult)
				{
					// Search results go straight to the room list. The base Load is used for every
					// other item.
					if(Functions.Empty(oSearchResult))     
                        lResult = base.Load(oItem, lForceReload);
					else
					{
                   		lResult = oRoomListWindow.Load(oSearchResult, lForceReload);
						// Clearing the base item keeps the base class from loading it a second
						// time.
						this.oItem = null; // already loaded
					}
				}
				// update statusbar with sum of areas
				if(oTabControl.SelectedTab == new __Symbol("ROOMLIST"))
					oViewWindow.UpdateRoomStatusBarInfo(oRoomListWindow.Items, false);
				else
					oViewWindow.UpdateRoomStatusBarInfo(null, false);

				oHeading.TextValue = cHeading;
				// Only zones, zone types and search results set an icon, so for room levels and
				// plain level items the fixed icon is hidden.
				if(Functions.Empty(oIcon))
					oFixedIcon.Hide();
				else
				{
					oFixedIcon.SetIcon(oIcon);
					oFixedIcon.Show();
				}
			}

			return lResult;
		}

		public override __Symbol CurrentTab 
		{
			get
			{
				return (__Symbol)oTabControl.SelectedTab;
			}
		}

		public override __Usual SetFocus(params __Usual[] args)
		{
			// first set focus to tab
			if(!Functions.Empty(oTabControl) && !Functions.Empty(oTabControl.SelectedTabPage))
			{
				VulcanRTFuncs.Functions.__InternalSend(oTabControl.SelectedTabPage, "SetFocus");
			}
			
			return __Usual._NIL;
		}

		public override __Usual OnTabKey(params __Usual[] args)
		{
			__Usual oControl = __Usual._NIL;
			__Usual lNext = __Usual._NIL;

			if ((args != null) && (args.Length > 0))
				oControl = args[0];

			if ((args != null) && (args.Length > 1))
				lNext = args[1];
	
			oViewWindow.OnTabKey(oControl,lNext);
			return __Usual._NIL;
		}

		public override void SelectTabPage(string cTabName)
		{
			oTabControl.SelectTab(cTabName);
		}

		public override unsafe __Usual TabSelect(params __Usual[] args)
		{
			__Usual oCNE = __Usual._NIL;
			if ((args != null) && (args.Length > 0))
				oCNE = args[0];

			// Locks redrawing of this window while the base switches tab pages, so intermediate
			// states are not painted. The lock is released by passing null.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());

			base.TabSelect(oCNE);

			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);

			return __Usual._NIL;
		}
	}
}
