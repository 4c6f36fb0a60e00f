/*
 * Matches the IFC spaces selected in the model to project rooms and writes each matched room's
 * data into its space. A dialog asks which IFC attribute holds the space tag and which room column
 * to compare it with; the project's rooms are then loaded into a dictionary keyed by the
 * upper-cased compare value, with duplicated values set aside. Each space's tag is checked against
 * the remote model and resolved to a room by exact key or by a single substring hit. Matched rooms
 * are collected and synced in one call at the end, followed by a refresh of the current room view.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Infrastructure.Data;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using Torvoza.Galtenix;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using RoomListAndTabWindow = Vo.ProjectLibrary.RoomListAndTabWindow;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Language = Torvoza.Galtenix.Language;

// A piece of the global RoomItemListWindow (021 RoomItemListWindow.cs, 014 RoomItemListWindow.IfcSpaces.cs): the
// automatic assignment of model spaces to rooms.
	public partial class RoomItemListWindow : RoomListAndTabWindow
	{
		/// <summary>
		/// Does nothing unless at least one IFC space is selected; the dialog can cancel before any
		/// data is read or written.
		/// </summary>
		[ClipperCallingConvention]
		public virtual void IfcAssignSpaceToRoomsAutomatic(params __Usual[] a)
		{
			__Array aSpaces = null;
			IfcSpace ifcSpace = null;
			global::Torvoza.Galtenix.Classes.Room room = null;
			IFCRoomWriter ifcWriter = null;
			string sTag = "";
			uint i = 0;
			uint n = 0;
			SQLQuery sqlAvail = null;
			EDMIConnection edmiCon = null;
			soltaDex.edmiCOM.RemoteQuery oObjRemoteQuery = null;
			IfcConfiguration config = null;
			IfcConfigurationAttribute attr = null;
			string sRemoteQueryWhere = "";
			soltaDex.edmiCOM.QueryResult oResult = null;
			const string sIfcClass = "IfcSpace";
			__Array rooms_to_sync = new __Array();
			string search_in = "";
			ProgressBarDialog bar = null;


			aSpaces = GetSelectedIfcSpaces(true);
			n = (uint)VulcanRTFuncs.Functions.ALen(aSpaces);
			if (n > 0)
			{
				edmiCon = oProject.EDM;
				config = edmiCon.Configuration;
				ifcWriter = new IFCRoomWriter(oProject);
				oObjRemoteQuery = edmiCon.Query;
				DynamicGUIDialog dlg;
				DynamicGUIDrawer oDrawer;
				GUIElementComboBox cmboxOptions;
				GUIElementComboBox cmboxEDM;
				bool sync;
				// The attribute list is cloned because the evaluation below replaces each element
				// in place with a label/value pair for the combo box.
				__Array attrPairs = VulcanRTFuncs.Functions.AClone(config.GetAttributesByType("IfcSpace"));

				oDrawer = new DynamicGUIDrawer();
				cmboxEDM = new GUIElementComboBox(
					new __Array(
						new __Array(Language.Language.GetLang("LANG_ROOM_FUNC_NO"), "r.room_func_no"),
						new __Array(Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), "r.arcitect_no"),
						new __Array(Language.Language.GetLang("LANG_NAME"), "r.name || case when length(r.description) > 0 then ', ' || r.description else '' end"),
						new __Array(Language.Language.GetLang("LANG_ROOMNAME"), "r.name"),
						new __Array(Language.Language.GetLang("LANG_ROOM_DESCRIPTION"), "r.description"),
						new __Array(Language.Language.GetLang("LANG_USERROOMNO"), "r.user_room_no")
						),
					__Usual._NIL, __Usual._NIL, __Usual._NIL, false);
				cmboxEDM.DefaultVal = "r.room_func_no";


				// prepare options dropdown
				VulcanRTFuncs.Functions.AEvalA(attrPairs, new Codeblock(
					(func) =>
					{
						attr = (IfcConfigurationAttribute)__Usual.ToObject(func);
						return new __Array(attr.AttributeType + "." + attr.AttributeName, __Usual.op_Implicit(attr));
					}));


				cmboxOptions = new GUIElementComboBox(
					attrPairs,
					4,
					new Dimension(250, 20),
					"Where data is stored in the IFC file",
					true);

				// The first attribute is preselected as the default.
				cmboxOptions.DefaultVal = attrPairs[0, 1];

				oDrawer.Add("IFC:", cmboxOptions);
				oDrawer.Add("galteNix - " + Language.Language.GetLang("LANG_SEARCH_IN"), cmboxEDM);
				oDrawer.Add("");

				oDrawer.Add(
					Language.Language.GetLang("LANG_IFC_UPDATE_ROOM_FROM_MODEL"),
					new GUIElementLogical()
				);


				// ask which config to match on
				dlg = new DynamicGUIDialog(
					this,
					1,
					Language.Language.GetLang("LANG_IFC_PAIR_ROOM_AUTO"),
					__Usual.op_Implicit(oDrawer)
				);
				// Result 1 means the user confirmed; anything else leaves without changes.
				dlg.Show(3);

				if (dlg.Result != 1)
				{
					return;
				}
				attr = (IfcConfigurationAttribute)__Usual.ToObject(dlg.Values[0]);
				search_in = (string)dlg.Values[1];
				sync = (bool)dlg.Values[2];
				// The progress range counts one step per space plus one for the room query and one
				// for the final sync, matching the three AdvanceAndProgress stages below.
				uint progressMax = (uint)(n
					+ (1)  // query
					+ (1)
					);
				bar = new ProgressBarDialog(this)
				{
					Range = new Range(0, progressMax),
					UnitSize = 1
				};
				bar.Show(3);
				VulcanVOGUIClasses.Functions.ApplicationExec(1);
				// The chosen room column is spliced in as link_key, so every room row carries the
				// value the space tags are compared against.
				string sQuery = "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
				(", " + search_in + " AS link_key FROM room r, room_function_structure f WHERE deleted = FALSE AND r.level=f.id AND f.project_id=?");
				string key;

				Dictionary<string, global::Torvoza.Galtenix.Classes.Room> Rooms = new Dictionary<string, global::Torvoza.Galtenix.Classes.Room>();
				HashSet<string> RoomBad = new HashSet<string>();

				bar.AdvanceAndProgress(
					String.Format("[1/3] {0}",
						Language.Language.GetLang("LANG_IFC_PAIR_ROOM_AUTO")));

				sqlAvail = new SQLQuery(oProject.Connection, sQuery, new __Array(oProject.Number), false);

				// On a failed query the progress dialog is closed before returning.
				if (!sqlAvail.Success)
				{
					bar.EndDialog(1);
					return;
				}


				while (!sqlAvail.EOF)
				{
					room = new global::Torvoza.Galtenix.Classes.Room((int)sqlAvail.FieldGetByName("id"), oProject, sqlAvail, true);
					// Keys are upper-cased so the later comparison with space tags ignores case.
					key = VulcanRTFuncs.Functions.Upper(global::Library.Functions.FromDBToString(sqlAvail.FieldGetByName("link_key")));
					sqlAvail.Skip(1);

					// A value shared by rooms makes all of them unusable: the second occurrence
					// removes the first from Rooms and marks the key bad, and later occurrences
					// are skipped. For example, two rooms both keyed "101" leave neither room
					// matchable.
					if (RoomBad.Contains(key))
					{
						continue;
					}
					else if (Rooms.ContainsKey(key))
					{
						Rooms.Remove(key);
						RoomBad.Add(key);
						continue;
					}
					else
					{
						Rooms.Add(key, room);
						continue;
					}
				}
				sqlAvail.Close();




				i = 1;
				while (i <= n)
				{
					ifcSpace = (IfcSpace)__Usual.ToObject(aSpaces[(int)(i - 1u)]);
					sTag = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(ifcSpace.GetProperty(VulcanRTFuncs.Functions.String2Symbol(attr.AttributeName))));
					bar.AdvanceAndProgress(
						String.Format(
						String.Format("[2/3] {0}: {1}",
						Language.Language.GetLang("LANG_IFCSPACE"), sTag
							), new object[0]));

					// The counter advances before any continue, so skipped spaces still move the
					// loop and progress bar forward.
					i++;
					if (VulcanRTFuncs.Functions.Empty(sTag))
					{
						continue;
					}
					// Single quotes in the tag are doubled so the tag stays inside the quoted
					// literal of the remote where clause.
					sRemoteQueryWhere = attr.SelectStatement + " ='" + sTag.Replace("'", "''") + "'";
					oResult = oObjRemoteQuery.SelectInstances(sIfcClass, "GlobalID", sRemoteQueryWhere, 0L, 0L, "", "", "", 0L);

					if (!edmiCon.Success())
					{
						continue;
					}

					// A tag that matches no space or several spaces in the model is not paired.
					if (oResult.NumberOfRows != 1)
					{
						continue;
					}

					key = VulcanRTFuncs.Functions.Upper(sTag);
					// A tag equal to a duplicated room value is skipped outright, without falling
					// back to substring matching.
					if (RoomBad.Contains(key))
					{
						continue;
					}

					room = null;
					bool multiple = false;

					if (Rooms.ContainsKey(key))
					{
						room = Rooms[key];
					}
					else
					{
						// Without an exact key, any room whose key contains the tag is a
						// candidate, and a second candidate stops the search as ambiguous. For
						// example, tag "A1" against keys "A10" and "A11" pairs nothing, while
						// against only "XA1" it pairs that room.
						foreach (var item in Rooms)
						{
							var k = item.Key;
							if (k.Contains(key))
							{
								if (!VulcanRTFuncs.Functions.Empty(room))
								{
									multiple = true;
									break;
								}
								room = item.Value;
							}
						}
					}


					if (!VulcanRTFuncs.Functions.Empty(room) && !multiple)
					{
						// Only an unambiguous match writes to the space and queues the room for
						// the sync.
						ifcWriter.WriteFunctionNumberToIfcSpace(ifcSpace, room);
						VulcanRTFuncs.Functions.AAdd(rooms_to_sync, room);
					}
					continue;

				}
				bar.AdvanceAndProgress(
						string.Format("[3/3] {0}...",
						Language.Language.GetLang("LANG_IFC_SYNC")));

				if (!VulcanRTFuncs.Functions.Empty(rooms_to_sync))
				{
					// All collected rooms are synced in one call, and the dialog's
					// update-from-model checkbox is passed through as the sync flag.
					ifcWriter._IfcSyncRooms(rooms_to_sync, (RoomLevel)null, (ProgressBarDialog)null,
						true,
						false, false, false,
						sync,
						false);

				}

				// The room view is refreshed to show data changed by the sync.
				this.CurrentRoomCoreChanged();

				bar.EndDialog(1);
			}
		}
	}
