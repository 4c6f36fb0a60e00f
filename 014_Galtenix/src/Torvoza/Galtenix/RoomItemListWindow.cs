/*
 * Builds the room list window's context menu from the current selection, the kind of level being
 * shown and the user's rights. Selection and level flags are computed once at the start, then
 * items are appended by numeric ID in a fixed order: room creation submenus, IFC items when the
 * IFC data view is shown, CAD link items, zone items, general room items and two items that are
 * always present. The default item is chosen last, by comparing rights values. Each item's enable,
 * check or caption change comes right after it is appended, and lower rights values unlock more
 * items throughout.
 */
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;

using Domain;
using RoomListAndTabWindow = Vo.ProjectLibrary.RoomListAndTabWindow;

namespace Torvoza.Galtenix
	{
    public partial class RoomItemListWindow : RoomListAndTabWindow
		{
        public virtual void _DoBuildMenu(Vo.ProjectLibrary.DynamicMenu oMenu)
            {
            // These flags are computed once so every section reacts to the same selection; rooms
            // and IFC spaces can both be selected at the same time.
            bool RoomSelected = !VulcanRTFuncs.Functions.Empty(GetSelectedRooms());
			bool zone = VulcanRTFuncs.Functions.IsInstanceOfUsual(oCurrentLevel, "ZONE");
			// True on a ROOMLEVEL, and also whenever an advanced search object is present, even if
			// the current level is a zone.
			bool roomzone = ((VulcanRTFuncs.Functions.IsInstanceOfUsual(oCurrentLevel, "ROOMLEVEL")) || (!VulcanRTFuncs.Functions.Empty(oCurrentoAdvancedSearch)));
            bool IfcSpaceSelected = !VulcanRTFuncs.Functions.Empty(GetSelectedIfcSpace());

            if (RoomSelected) // separate room menu
				{
                oMenu.AppendItem(new Vo.ProjectLibrary.RFPCreationMenu(oProject, 2), 3, Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP"));

                // Equipment submenus appear only for EquipmentRights below 4, one per equipment
                // list type, each holding the current room selection.
                if ((int)oProject.User.EquipmentRights < 4) // equipment menu
                    {
                    foreach (EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
                        {
                        oMenu.AppendItem(new Vo.ProjectLibrary.EquipmentCreationMenu(oProject, 3, oEquipmentListType, GetSelectedRooms()), 3, oEquipmentListType.Name);
                        }
                    }

				oMenu.AppendItem(1238);
				oMenu.EnableItem(1238);


                oMenu.AppendItem(new Vo.ProjectLibrary.RoomSurfaceTreatmentCreationMenu(oProject, 5), 3, Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"));
                User user = oProject.User;
                Vulcan.__Array selecetdRooms = GetSelectedRooms();

    		    bool bUngroupRooms = false;

				// Ungrouping is considered only for a non-empty selection where at least one of
				// the three rights is 2 or lower; for example RoomRights 3 with
				// RoomSurfaceTreatmentRights 2 passes.
				if ((VulcanRTFuncs.Functions.ALen(selecetdRooms) != 0) && ((user.RoomRights <= 2) || (user.RoomSurfaceTreatmentRights <= 2) || (user.EquipmentRights <= 2)))
					{
					// More than one selected room always qualifies; a single room qualifies only
					// if its RFP type or surface treatment type is 0, or if its equipment type for
					// some list type is 0.
					if (VulcanRTFuncs.Functions.ALen(selecetdRooms) > 1)
						{
						bUngroupRooms = true;
						}
					else
						{
                        // The first selected element is cast straight to Room, so the selection is
                        // expected to hold Room objects.
                        global::Torvoza.Galtenix.Classes.Room room = (global::Torvoza.Galtenix.Classes.Room)Vulcan.__Usual.ToObject(selecetdRooms.__GetElement(0));
                        if ((room.RFPType == 0) || (room.RoomSurfaceTreatmentType == 0))
							{
							bUngroupRooms = true;
							}
						else
							{
							// The loop stops at the first equipment list type the room has no type
							// for, since one match is enough.
							foreach (Domain.EquipmentListType l in oProject.RoomPreferencesManager.EquipmentListTypes)
								{
								if (room.EquipmentTypeFor(l) == 0)
									{
									bUngroupRooms = true;
									break;
									}
								}
							}
						}

					if (bUngroupRooms)
						{
						oMenu.AppendItem(1119);
						oMenu.EnableItem(1119);
						}
					}

				oMenu.AppendItem(1041);
				oMenu.AppendItem(1055);

				// -1 appends a separator that closes the room-only block.
				oMenu.AppendItem(-1);
				}

			// specific menu for room or groep
			oMenu.AppendItem(1210);
			oMenu.EnableItem(1210);
			// When the IFC data view is shown, 1210 is checked, and 1186 is added checked only
			// while an IFC viewer exists.
			if (ShowIfcDataView)
				{
                oMenu.CheckItem(1210);
                if (!VulcanRTFuncs.Functions.Empty(oIfcViewer))
                    {
                    oMenu.AppendItem(1186);
                    oMenu.EnableItem(1186);
                    oMenu.CheckItem(1186);
                    }

				// All IFC actions below need at least one selected item.
				if (SelectedCount > 0)
					{
                    if ((int)oProject.User.IfcRights == 1)
                        {
                        oMenu.AppendItem(1306);
                        oMenu.EnableItem(1306);
                        }

					// ifc menus
					// room items - navigate to
                    if (IfcSpaceSelected && !RoomSelected)
                        {
                        // With IFC spaces but no rooms selected, IfcRights must be 1; 1313 also
                        // needs RoomRights 1, and 1314 needs exactly one selected item.
                        if ((int)oProject.User.IfcRights == 1)
                            {
                            if ((int)oProject.User.RoomRights == 1)
                                {
                                oMenu.AppendItem(1313);
                                oMenu.EnableItem(1313);
                                }

                            // link to
                            if (SelectedCount == 1)
                                {
                                oMenu.AppendItem(1314);
                                oMenu.EnableItem(1314);
                                }

                            oMenu.AppendItem(1337);
                            oMenu.EnableItem(1337);
                            }
                        }
                    // With rooms but no IFC spaces selected, 1315 is always appended but enabled
                    // only when the model allows geometry changes, while 1316 is always enabled.
                    if (RoomSelected && !IfcSpaceSelected)
					    {
                        if ((int)oProject.User.IfcRights == 1)
                            {
                            if (!(IfcSpaceSelected))
								{
								oMenu.AppendItem(1315);
                                if (this.oProject.EDM.CanModifyGeometryInModel)
                                    {
                                    oMenu.EnableItem(1315);
                                    }
								}

							oMenu.AppendItem(1316); // unlink
							oMenu.EnableItem(1316);
							}
						}

                    // Only a mixed selection of IFC spaces and rooms gets 1188.
                    if(IfcSpaceSelected && RoomSelected)
                        {
                        // copy element
                        oMenu.AppendItem(1188);
                        oMenu.EnableItem(1188);
                        }

                    if (IfcSpaceSelected && ((int)oProject.User.IfcRights == 1))
                        {
                        // The edit item needs a single selection, while the delete item below is
                        // appended for any number of selected IFC spaces.
                        if (SelectedCount == 1)
                            {
                            oMenu.AppendItem(1317);

							// The item's HyperLabel is fetched, given a language caption and
							// registered again under the same ID so the menu shows the new text.
							HyperLabel hl_edit = (HyperLabel)oMenu.HyperLabel(1317);
							hl_edit.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_EDIT_OBJECT");
							oMenu.RegisterItem(1317, hl_edit);
                            }
						// ifc delete
						oMenu.AppendItem(1318);

						HyperLabel hl_delete = (HyperLabel)oMenu.HyperLabel(1318);
						hl_delete.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IFC_DELETE_OBJECT");
						oMenu.RegisterItem(1318, hl_delete);

                        // Delete stays visible but is disabled when the model does not allow
                        // geometry changes.
                        if (!this.oProject.EDM.CanModifyGeometryInModel)
                            {
                            oMenu.DisableItem(1318);
                            }
						}

					oMenu.AppendItem(-1);

					// let ifc explorer select
					oMenu.AppendItem(1160);
					oMenu.EnableItem(1160);
					// let ifc viewer select
					oMenu.AppendItem(1161);
					oMenu.EnableItem(1161);
					}
				}

			if (RoomSelected)
				{
                oMenu.AppendItem(-1, 3);
                // Each CAD item needs an existing link, exactly one selected item and a running
                // single CAD instance, and is followed by its own separator.
                if ((!VulcanRTFuncs.Functions.Empty(oArchiCadLink)) && (this.SelectedCount == 1) && oArchiCadLink.SingleCadInstanceIsRunning())
                    {
                    // show in archicad
                    oMenu.AppendItem(1376);
                    oMenu.EnableItem(1376);
                    oMenu.AppendItem(-1);
                    }
                if ((!VulcanRTFuncs.Functions.Empty(oRevitLink)) && (this.SelectedCount == 1) && oRevitLink.SingleCadInstanceIsRunning())
                    {
                    // show in revit
                    oMenu.AppendItem(1385);
                    oMenu.EnableItem(1385);
                    oMenu.AppendItem(-1);
                    }
				}

			if (roomzone)
				{
				// add this to a zone
				oMenu.AppendItem(1059);
				// 1059 is appended whenever roomzone holds but is enabled only for an existing
				// current level without children.
				if (((!VulcanRTFuncs.Functions.Empty(oCurrentLevel)) && (!oCurrentLevel.HasChildren)))
					{
					oMenu.EnableItem(1059);
					}

				if (RoomSelected) // zone
					{
					// submenu add to zone
                    ZoneTypeSelectMenu lOpenRevitZoneTypes = new ZoneTypeSelectMenu(oProject, 2);
					// The submenu gets a reference back to this window.
					lOpenRevitZoneTypes.oRoomListWindow = this;
					oMenu.AppendItem(lOpenRevitZoneTypes, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_TO_ZONE"));
					}
				}

			if (zone)
				{
				// The fourth argument is true for the add entry and RoomSelected for the remove
				// entry, so only the remove entry depends on the selection.
				oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_ROOM_TO_ZONE"), new Vulcan.__Symbol("ADDROOMTOZONEFROMMENU"), 1, true, 2);
				oMenu.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_REMOVE_ROOM_FROM_ZONE"), new Vulcan.__Symbol("REMOVEROOMFROMZONE"), 1, RoomSelected, 2);
				}

			if (RoomSelected)
				{
                oMenu.AppendItem(1050);
                oMenu.AppendItem(1051);
                // 1048 needs RoomRights 1, while the other room items here need only a room
                // selection.
                if ((int)oProject.User.RoomRights == 1)
                    {
                    oMenu.AppendItem(1048);
                    }
                oMenu.AppendItem(1294);
				oMenu.AppendItem(1125);
				}

			oMenu.AppendItem(1292);
			oMenu.EnableItem(1292);

			oMenu.AppendItem(1320);
			oMenu.EnableItem(1320);

            // The default goes to the area with the strictly smallest rights value. For example,
            // Equipment 2, Room 2 and SurfaceTreatment 1 fail the first test because 2 is not
            // below 2, then pick 1166 because 1 is below 2. Ties fall through, so Equipment 1,
            // Room 1 and SurfaceTreatment 3 pick 1027.
            if ((oProject.User.EquipmentRights < oProject.User.RoomRights) && (oProject.User.EquipmentRights < oProject.User.RoomSurfaceTreatmentRights))
                {
                oMenu.SetDefault(1076);
                }
            else
                {
                if (oProject.User.RoomSurfaceTreatmentRights < oProject.User.RoomRights)
                    {
                    oMenu.SetDefault(1166);
                    }
                else
                    {
                    oMenu.SetDefault(1027);
                    }
                }
			}
		}
	}
