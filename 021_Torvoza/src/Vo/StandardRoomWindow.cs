/*
 * Split window that pairs a standard-room selector list with a tab window for the chosen room,
 * with a quick search box above the list. Search text from the quick search box is passed to the
 * selector through Search. Menu commands and room-manager calls act on the selector's selected
 * record. Room-core changes, whether they come from Notify or from CurrentRoomCoreChanged, refresh
 * the selector; CurrentRoomCoreChanged also reloads the tab window. Closing resets a flag on the
 * owner, and QueryClose asks both the base window and the tab window.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Domain.Services;
using VulcanRTFuncs;
using Languages;

namespace Vo
{
	public class StandardRoomWindow : FixedSplitWindow
	{
		public StandardRoomWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected Project oProject;
        protected RoomManager oRoomManager;
		protected Torvoza.Galtenix.Main.StandardRoomSelectorWindow oStandardRoomSelector;
		protected StandardRoomTabWindow oStandardRoomTabWindow;
		private QuickSearchWindow oQuickSearchWindow;

		public virtual void ChangeRoom(Torvoza.Galtenix.Classes.StandardRoom oRoom)
		{
			oStandardRoomTabWindow.ChangeRoom(oRoom);
		}

		public virtual __Usual ListViewSelectionChanged(params __Usual[] args)
		{
			return __Usual._NIL;
		}


		public virtual void Search(string cSearchText)
		{
			oStandardRoomSelector.Search(cSearchText);
		}

		public virtual void SetFocusInQuickSearch()
		{
			oQuickSearchWindow.SetFocusInQuickSearch();
		}

		public virtual void AddStandardRoom()
		{
			// The selector gains the room only when Save returns true, so a failed save leaves the
			// list unchanged.
			StandardRoom oRoom = new StandardRoom(0, oProject);
			
			if (oRoom.Save())
			{
				oStandardRoomSelector.Add(oRoom);
            }
		}

		public virtual void EditRFP(params __Usual[] args)
		{
            // EditRFPNewWindow makes the same call with the final flag set to true.
            oRoomManager.EditRFP((AbstractRoom)oStandardRoomSelector.GetSelectedDBRecord(), oStandardRoomSelector, false);
		}

		public override __Usual Close(params __Usual[] args)
		{
			__Usual retVal = __Usual._NIL;
			__Usual oE = __Usual._NIL;
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			// The flag is set by name through IVarPut, so the owner must have a
			// StandardRoomWindowIsActive member; it is cleared before the base close runs.
			Functions.IVarPut(__Usual.ToObject(this.Owner), "StandardRoomWindowIsActive", (__Usual)false);
			base.Close(oE);
			// The result of base.Close is discarded, and NIL is always returned.
			retVal = __Usual._NIL;
			return retVal;
		}

		public virtual void Delete(params __Usual[] args)
		{
			oStandardRoomSelector.Delete();

		}

		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual retVal = __Usual._NIL;
			__Usual oE = __Usual._NIL;
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			// Because && short-circuits, the tab window's QueryClose runs only when the base
			// window allows closing, and both must return true.
			retVal = (__Usual)((bool)base.QueryClose(oE) && (bool)oStandardRoomTabWindow.QueryClose(oE));
			return retVal;
		}

		public virtual void EditRFPNewWindow(params __Usual[] args)
		{
			oRoomManager.EditRFP((AbstractRoom)oStandardRoomSelector.GetSelectedDBRecord(), oStandardRoomSelector, true);
		}

		public virtual void EditStandardRoom(params __Usual[] args)
		{
		}

		public virtual void CopyRoomTemplate()
		{
			oStandardRoomSelector.CopyRoomTemplate();
		}



		public override __Usual MenuCommand(params __Usual[] args)
		{
			__Usual retVal = __Usual._NIL;
			__Usual oEvent = __Usual._NIL;
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}

			// Only items with an ItemId above 2048 and a non-empty HyperLabel are checked. For
			// example, item 2049 named OPENEQUIPMENTLIST opens the list type stored in Cargo,
			// while OPENSINGLEEQUIPMENTLIST always uses the first configured list type.
			// base.MenuCommand runs in every case.
			if (
				Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048 &&
				Functions.Empty(Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")) == false)
			{
				__Usual oHyperLabel = Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");

				if (Functions.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym") == (__Usual)new __Symbol("OPENEQUIPMENTLIST"))
				{
					OpenRoomArticleQuantityWindow((EquipmentListType)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo")));
				}

				if (Functions.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym") == (__Usual)new __Symbol("OPENSINGLEEQUIPMENTLIST"))
				{
					OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
				}


			}

			retVal = base.MenuCommand(oEvent);
			return retVal;
		}


		public override __Usual MenuInit(params __Usual[] args)
		{
			__Usual retVal = __Usual._NIL;
			__Usual oME = __Usual._NIL;
			if (args != null && args.Length > 0)
			{
				oME = args[0];
			}

			if (Functions.IsInstanceOf(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu")), "_MENU"))
			{

				_Menu oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu"));

				if (Functions.IsInstanceOf(oMenu, "STANDARDROOMSUBMENU"))
				{
					// These three items and the LANG_LOG submenu follow the selection: they are
					// enabled only while the selector has a selected item.
					if (Functions.Empty(__Usual.op_Implicit((object)oStandardRoomSelector.GetSelectedItem())) == false)
					{
						oMenu.EnableItem((__Usual)1027);
						oMenu.EnableItem((__Usual)1095);
						oMenu.EnableItem((__Usual)1166);

						oMenu.EnableSubMenu(Language.GetLang("LANG_LOG"), true);
					}
					else
					{
						oMenu.DisableItem((__Usual)1027);
						oMenu.DisableItem((__Usual)1095);
						oMenu.DisableItem((__Usual)1166);

						oMenu.EnableSubMenu(Language.GetLang("LANG_LOG"), false);
					}

					// These four items are enabled whether or not a room is selected.
					oMenu.EnableItem((__Usual)1065);
					oMenu.EnableItem((__Usual)1043);
					oMenu.EnableItem((__Usual)1377);
					oMenu.EnableItem((__Usual)1090);

				}

			}

			retVal = base.MenuInit(oME);
			return retVal;
		}

		public override __Usual Notify(params __Usual[] args)
		{
			__Usual sMethod = __Usual._NIL;
			__Usual oRoom;
			if (args != null && args.Length > 0)
			{
				sMethod = args[0];
				if (args.Length > 1)
				{
					oRoom = args[1];
				}
			}

			// Only ROOMCORECHANGED is handled; any other notification is ignored and NIL is
			// returned without calling the base Notify.
			if (sMethod == (__Usual)new __Symbol("ROOMCORECHANGED"))
			{
				oStandardRoomSelector.UpdateSelectedItems();
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Typed entry point that ignores the message and runs the same refresh as the untyped
		/// overload.
		/// </summary>
		public virtual void CurrentRoomCoreChanged2(CurrentRoomCoreChanged o)
		{
			CurrentRoomCoreChanged();
		}

		public virtual void CurrentRoomCoreChanged(params __Usual[] args)
		{
			// The selector rows are updated first, then the tab window reloads its room core.
			oStandardRoomSelector.UpdateSelectedItems();

            oStandardRoomTabWindow.ReloadRoomCore();
		}

		public virtual void OpenRoomArticleQuantityWindow(EquipmentListType oListType)
		{
			StandardRoom aStandardRoom = (StandardRoom)this.oStandardRoomSelector.GetSelectedDBRecord();
			if (Functions.Empty(__Usual.op_Implicit((object)aStandardRoom)) == false)
			{
				// No window opens when nothing is selected or when EquipmentTypeFor returns zero
				// or less for this list type.
				if (aStandardRoom.EquipmentTypeFor(oListType) > 0)
				{
					oRoomManager.OpenRoomArticleQuantityWindow(aStandardRoom, oStandardRoomSelector, oListType, false);
				}
			}

		}

		public virtual void PrintReport() 
		{
			// The cast throws InvalidCastException if the project's report manager is not a
			// JrxmlReportManager.
			JrxmlReportManager oReportManager = (JrxmlReportManager)oProject.ReportManager;
			
			oReportManager.RunReport(1, "");
		}

		public virtual void StandardRoomsChanged(params __Usual[] args)
		{
            oStandardRoomSelector.RefreshListView();

		}

		public virtual void ShowRFPLogWindow(params __Usual[] args)
		{
			// The log, room log and surface-treatment log windows all open for the selector's
			// current record through the room manager.
			oRoomManager.ShowRFPLog((AbstractRoom)oStandardRoomSelector.GetSelectedDBRecord());
    }


    public virtual void ShowRoomLogWindow(params __Usual[] args)
      {
        oRoomManager.ShowRoomLog((AbstractRoom)oStandardRoomSelector.GetSelectedDBRecord());
      }

    public virtual void ShowRoomSurfaceTreatmentLogWindow(params __Usual[] args)
    {
      oRoomManager.ShowRoomSurfaceTreatmentLog((AbstractRoom)oStandardRoomSelector.GetSelectedDBRecord());
    }
  }
}
