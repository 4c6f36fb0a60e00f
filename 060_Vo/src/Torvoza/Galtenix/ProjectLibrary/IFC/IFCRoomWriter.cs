/*
 * Pushes room data from the project database into a connected IFC model through named server
 * functions, and can read space values back into rooms. The IfcSyncProject, IfcSyncLevels and
 * IfcSyncRooms entry points gather room levels and pass them to _DoIfcSync. _DoIfcSync shows an
 * options dialog, stores the choices and sizes a progress bar. It then runs the project,
 * room-level structure, function-program and standard-room steps, followed by _IfcSyncRooms,
 * either once per level or once for an explicit room list. _IfcSyncRooms drives room cores, zones,
 * reading spaces back, and per-room RFP and equipment export. The two HashMap fields are shared
 * across those calls, so a standard room's RFP or an article is written only the first time it is
 * met while that map lives.
 */
namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
	using Language = Torvoza.Galtenix.Language.Language;
	using System;
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;
	using Vulcan.VO;
	using Vo.Library;
	using Vo.ProjectLibrary;
	using global::Infrastructure.Preferences;
	using Torvoza.Galtenix.Library;
	using Torvoza.Galtenix.Language;
	using Torvoza.Galtenix.Classes;
	using LibFunc = global::Library.Functions;
	using RtFunc = global::VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IFCRoomWriter : IFCWriter
	{
		#region Global Vars
		// ======================================= GLOBAL VARS =======================================
		protected HashMap oExportedStandardRooms;
		/// <summary>
		/// Maps article IDs to the Article objects already sent to the model. It is recreated at
		/// the start of each RFP/equipment pass in _IfcSyncRooms, so in a level-by-level sync an
		/// article used on two levels is sent once per level.
		/// </summary>
		protected HashMap oExportedArticles;
		/// <summary>
		/// Sent negated as the first extra parameter to the structure and room-core server
		/// functions, so with the default false those calls receive true.
		/// </summary>
		protected bool lSpaceInsteadOfZones = false;
		/// <summary>
		/// Set from lWholeProject in _DoIfcSync and handed to _UpdateProject, so only a
		/// whole-project sync asks for the planned area to be updated.
		/// </summary>
		protected bool lUpdatePlannedArea = false;
		protected bool lGuidInName = true;
		#endregion

		public IFCRoomWriter(Project oProject) : base(oProject)
		{
		}

		/// <summary>
		/// Returns false when there is no EDM connection or any step fails. Returns true when the
		/// dialog is dismissed with result 0, or when every step succeeds. A non-empty aOnlyRooms
		/// limits room syncing to those rooms; aRoomLevels is then used only for the structure and
		/// function-program steps. Otherwise the rooms of every level in aRoomLevels are synced in
		/// array order. lWholeProject makes the structure step cover every level of the project and
		/// enables the planned-area update.
		/// </summary>
		public virtual unsafe bool _DoIfcSync(__Array aRoomLevels, __Array aOnlyRooms, bool lWholeProject)
		{
			GUIElementLogical elmRoomCore = null;
			GUIElementLogical elmCreateSpaces = null;
			GUIElementLogical elmRfp = null;
			GUIElementLogical elmUpdateFromModel = null;
			GUIElementLogical elmProgram = null;
			GUIElementLogical elmEquipment = null;
			GUIElementLogical elmCOBie = null;
			bool lCreateSpacesInModel;
			bool lUpdateRoomCore;
			bool lRfp;
			bool lEquipment;
			bool lUpdateFromModel;
			bool lProgram;
			bool lCobie;
			bool lReadFromModelToDb;
			bool lCanWrite;
			ProgressBarDialog oProgress;
			DynamicGUIDialog guiDlg;
			DynamicGUIDrawer guiDrawer;
			int i, nLevels, nProgressPosition;
			// Each checkbox default is read from this store as an integer, where a value above 0
			// means ticked. After OK, the choices are written back as 0 or 1 so the next run
			// starts with them.
			FabRegistry oRegistry = new FabRegistry("Software\\\\galteNix\\\\IFC\\", (void*)unchecked((uint)0x80000001));

			// A connection object and a non-empty query handle are both required. Without them the
			// user sees an error box and false is returned before any dialog appears.
			if (oProject.EDM == null || RtFunc.Empty(__Usual.op_Implicit((object)oProject.EDM.Query)))
			{
				new ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
				return false;
			}
			// A read-only model hides every write option. Reading values from the model back into
			// the database is offered only for a RoomRights value of 1.
			lCanWrite = !oProject.EDM.ReadOnly;
			lUpdateFromModel = (int)oProject.User.RoomRights == 1;

			guiDrawer = new DynamicGUIDrawer();
			// Checkbox objects not created here stay null. That is why the reads after the dialog
			// are guarded by the same lCanWrite and null checks.
			if (lCanWrite)
			{
				elmRoomCore = new GUIElementLogical();
				guiDrawer.Add(Language.GetLang("LANG_ROOMCORE"), __Usual.op_Implicit((object)elmRoomCore));
				elmRoomCore.DefaultVal = oRegistry.GetInt("", "room-sync-update-core", 1) > 0;
			}

			if (lUpdateFromModel)
			{
				elmUpdateFromModel = new GUIElementLogical();
				guiDrawer.Add(Language.GetLang("LANG_IFC_UPDATE_ROOM_FROM_MODEL"), __Usual.op_Implicit((object)elmUpdateFromModel));
				elmUpdateFromModel.DefaultVal = oRegistry.GetInt("", "room-sync-read-from-model", 1) > 0;
			}

			if (lCanWrite)
			{
				elmProgram = new GUIElementLogical();
				guiDrawer.Add(Language.GetLang("LANG_FUNCTION_PROGRAM"), __Usual.op_Implicit((object)elmProgram));
				elmProgram.DefaultVal = oRegistry.GetInt("", "room-sync-update-fp", 0) > 0;

				elmRfp = new GUIElementLogical();
				guiDrawer.Add(Language.GetLang("LANG_RFP"), __Usual.op_Implicit((object)elmRfp));
				elmRfp.DefaultVal = oRegistry.GetInt("", "room-sync-update-rfp", 0) > 0;

				guiDrawer.Add(__Usual.op_Implicit((object)new GUIElementFixedText("")));
				guiDrawer.Add(__Usual.op_Implicit((object)new GUIElementFixedText(Language.GetLang("LANG_GENERATE_MODEL"), __Usual._NIL, __Usual._NIL, true)));

				// Space creation is offered only when the connection can change geometry.
				// Otherwise elmCreateSpaces stays null, lCreateSpacesInModel stays false, and the
				// stored setting is left untouched.
				if (oConnection.CanModifyGeometryInModel)
				{
					elmCreateSpaces = new GUIElementLogical();
					guiDrawer.Add(Language.GetLang("LANG_IFC_CREATE_NEW_SPACES_IN_MODEL"), __Usual.op_Implicit((object)elmCreateSpaces));
					elmCreateSpaces.DefaultVal = oRegistry.GetInt("", "room-sync-create-spaces", 1) > 0;
				}

				elmCOBie = new GUIElementLogical();
				guiDrawer.Add("Cobie compliant (no spamsets, def structure)", __Usual.op_Implicit((object)elmCOBie));
				elmCOBie.DefaultVal = oRegistry.GetInt("", "room-sync-cobie", 0) > 0;

				// The equipment option appears only for EquipmentRights below 4. When it is
				// hidden, lEquipment stays false and 0 is still written to the store.
				if ((int)oProject.User.EquipmentRights < 4)
				{
					elmEquipment = new GUIElementLogical();
					guiDrawer.Add(Language.GetLang("LANG_EQUIPMENT"), __Usual.op_Implicit((object)elmEquipment));
					elmEquipment.DefaultVal = oRegistry.GetInt("", "room-sync-update-equipment", 0) > 0;
				}
			}

			guiDlg = new DynamicGUIDialog(__Usual.op_Implicit((object)null), 1, Language.GetLang("LANG_IFC_SYNC"), __Usual.op_Implicit((object)guiDrawer));
			guiDlg.Icon = __Usual.op_Implicit((object)new Icon(__Usual.op_Implicit((object)new Resource_IDT_IFC())));
			// Show(3) displays the dialog; a Result of 0 ends the sync with no changes and returns
			// true, so callers do not report a failure.
			guiDlg.Show(3);
			if (guiDlg.Result == (__Usual)0)
			{
				return true;
			}

			// Every flag starts false, so any option hidden by rights or model state counts as
			// switched off below.
			lReadFromModelToDb = false;
			lCreateSpacesInModel = false;
			lUpdateRoomCore = false;
			lRfp = false;
			lEquipment = false;
			lProgram = false;
			lCobie = false;

			if (lUpdateFromModel)
			{
				lReadFromModelToDb = (bool)elmUpdateFromModel.Value;
			}

			if (lCanWrite)
			{
				lUpdateRoomCore = (bool)elmRoomCore.Value;
				lCreateSpacesInModel = elmCreateSpaces == null ? false : (bool)elmCreateSpaces.Value;
				lRfp = (bool)elmRfp.Value;
				lProgram = (bool)elmProgram.Value;
				if (elmEquipment != null)
				{
					lEquipment = (bool)elmEquipment.Value;
				}
				lCobie = (bool)elmCOBie.Value;
			}

			oRegistry.WriteInt("", "room-sync-update-core", lUpdateRoomCore ? 1 : 0);
			if (elmCreateSpaces != null)
			{
				oRegistry.WriteInt("", "room-sync-create-spaces", lCreateSpacesInModel ? 1 : 0);
			}
			oRegistry.WriteInt("", "room-sync-read-from-model", lReadFromModelToDb ? 1 : 0);
			oRegistry.WriteInt("", "room-sync-update-fp", lProgram ? 1 : 0);
			oRegistry.WriteInt("", "room-sync-update-rfp", lRfp ? 1 : 0);
			oRegistry.WriteInt("", "room-sync-update-equipment", lEquipment ? 1 : 0);
			oRegistry.WriteInt("", "room-sync-cobie", lCobie ? 1 : 0);

			// Progress units per room set: 1 for the level heading, plus 1 for core/spaces, 1 for
			// RFP/equipment and 1 for reading back, matching the AdvanceAndProgress calls in
			// _IfcSyncRooms. Example: 4 levels with core and RFP on and reading off gives
			// (1+1+1)*4 = 12, then +3 = 15. The function program adds one per level plus one for
			// the project, giving 20.
			nProgressPosition = 1;
			if (lUpdateRoomCore || lCreateSpacesInModel)
			{
				nProgressPosition++;
			}
			if (lRfp || lEquipment)
			{
				nProgressPosition++;
			}
			if (lReadFromModelToDb)
			{
				nProgressPosition++;
			}
			// An explicit room list is synced in a single _IfcSyncRooms call, so its units are not
			// multiplied by the level count.
			if (RtFunc.Empty((__Usual)aOnlyRooms))
			{
				nProgressPosition *= (int)RtFunc.ALen(aRoomLevels);
			}
			nProgressPosition += 3; //This is for project/roomlevels/std. rooms
			if (lProgram)
			{
				nProgressPosition += (int)RtFunc.ALen(aRoomLevels) + 1;
			}

			oProgress = new ProgressBarDialog(__Usual.op_Implicit((object)null));
			oProgress.Icon = __Usual.op_Implicit((object)new Icon(__Usual.op_Implicit((object)new Resource_IDT_HOUR_GLASS()), __Usual._NIL, 16, 16));
			oProgress.Show(3);
			oProgress.Range = new Range(0, nProgressPosition);
			oProgress.UnitSize = 1;
			if (lCanWrite)
			{
				// The session options are set before any write, so they apply to every server call
				// until ClearSessionOptions runs after the rooms.
				if (lCobie)
				{
					oConnection.AddSessionOption("exclude-spamsets", "true", true);
					oConnection.AddSessionOption("default-spatial-structure", "true", false);
				}
				lUpdatePlannedArea = lWholeProject;
				oProgress.AdvanceAndProgress(Language.GetLang("LANG_PROJECT"));
				if (!_UpdateProject(lUpdatePlannedArea))
				{
					oProgress.EndDialog(0);
					return false;
				}

				oProgress.AdvanceAndProgress(Language.GetLang("LANG_ROOM_LEVELS"));
				// Passing null gives _UpdateRoomFuncStructure a length of 0, so it adds no id
				// filter and writes every level of the project.
				if (lWholeProject)
				{
					if (!_UpdateRoomFuncStructure((__Array)null))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}
				else
				{
					if (!_UpdateRoomFuncStructure(aRoomLevels))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}
				if (lProgram)
				{
					if (!_UpdateFunctionProgram(aRoomLevels, oProgress))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}

				// Standard rooms are sent before any room. The null argument means every standard
				// room is included, not only those used by the synced rooms.
				oProgress.AdvanceAndProgress(Language.GetLang("LANG_STANDARD_ROOMS"));
				if (!_IfcSyncStandardRooms((__Array)null))
				{
					oProgress.EndDialog(0);
					return false;
				}
			}
			// A new non-null map makes standard-room RFP data export again in this run. It also
			// keeps _IfcSyncRooms from running _IfcSyncStandardRooms a second time, or at all on a
			// read-only model.
			oExportedStandardRooms = new HashMap();
			if (!RtFunc.Empty((__Usual)aOnlyRooms))
			{
				if (!_IfcSyncRooms(aOnlyRooms, (RoomLevel)null, oProgress, lUpdateRoomCore, lCreateSpacesInModel, lRfp, lEquipment, lReadFromModelToDb, lCobie))
				{
					oProgress.EndDialog(0);
					return false;
				}
			}
			else
			{
				nLevels = (int)RtFunc.ALen(aRoomLevels);
				// __Array is indexed from 0 here, hence i - 1 in the 1-based loop. The first level
				// that fails stops the whole sync.
				for (i = 1; i <= nLevels; i++)
				{
					RoomLevel oLevel = (RoomLevel)__Usual.ToObject(aRoomLevels.__GetElement(i - 1));
					if (!_IfcSyncRooms((__Array)null, oLevel, oProgress, lUpdateRoomCore, lCreateSpacesInModel, lRfp, lEquipment, lReadFromModelToDb, lCobie))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}
			}
			// Cleared after all room calls so the COBie options from this run do not carry into
			// later server calls on the same connection.
			oConnection.ClearSessionOptions();

			oProgress.EndDialog(1);
			// The viewer model is refreshed only when new spaces or equipment may have been
			// written.
			if (lCreateSpacesInModel || lEquipment)
			{
				EDMConnectionManager oEdmConnectionManager = EDMConnectionManager.CreateWithExistingConnection(oProject, oConnection);
				oEdmConnectionManager.UpdateViewerModel(true);
			}
			return true;
		}

		/// <summary>
		/// Returns false for an empty array or when no element is a Room. Each distinct room level
		/// is collected, and the matching structure rows are loaded through one
		/// room_level_is_child_or_self test per level. The rooms are sorted by function number and
		/// synced as an explicit list, not as a whole project.
		/// </summary>
		public virtual bool IfcSyncRooms(__Array aRooms)
		{
			uint i, nLevels;
			Room oRoom;
			string cStr = "";
			__Array aLevels = new __Array();
			__Array aRoomLevels;
			nLevels = RtFunc.ALen(aRooms);
			if (nLevels == 0)
			{
				return false;
			}
			for (i = 1; i <= nLevels; i++)
			{
				__Usual uItem = aRooms.__GetElement((int)i - 1);
				if (RtFunc.IsInstanceOfUsual(uItem, "ROOM"))
				{
					oRoom = (Room)__Usual.ToObject(uItem);
					// AScanBinExact is a binary search and needs a sorted array, so the array is
					// sorted again after each insertion.
					if (RtFunc.AScanBinExact(aLevels, (__Usual)oRoom.Level) == 0)
					{
						RtFunc.AAdd(aLevels, (__Usual)oRoom.Level);
						RtFunc.ASort((__Usual)aLevels);
					}
				}
				else
				{
					LibFunc.DebugOutput("ERROR - got on object which is not room - not syncing");
				}
			}
			nLevels = RtFunc.ALen(aLevels);
			if (nLevels == 0)
			{
				LibFunc.DebugOutput("ERROR - no levels to get");
				return false;
			}
			// Example: 3 levels give "AND (room_level_is_child_or_self(f.id, ?) OR … OR …)" with
			// three placeholders. These match the three aLevels entries that _GetRoomLevels
			// appends after the project number.
			cStr = "AND (room_level_is_child_or_self(f.id, ?) " + RtFunc.Replicate(" OR room_level_is_child_or_self(f.id, ?)", nLevels - 1) + ")";
			aRoomLevels = _GetRoomLevels(cStr, aLevels);
			// The comparator block returns x <= y on RoomFunctionNumber, giving ascending order
			// before the rooms are passed on.
			RtFunc.ASort((__Usual)aRooms, __Usual._NIL, __Usual._NIL, (__Usual)(Codeblock)new RoomFunctionNumberOrderBlock()); //Sort rooms by func no
			return _DoIfcSync(aRoomLevels, aRooms, false);
		}

		/// <summary>
		/// Builds one SELECT per zone type and joins them with UNION ALL, so each room appears once
		/// per zone type. Each branch binds 5 values of its own and then a full copy of aParams,
		/// because the placeholders in cLimitRoomsWhere repeat in every branch. Example: 2 zone
		/// types and aParams [project, level] give 2*(5+2) = 14 parameters. With no zone types,
		/// true is returned without calling the server.
		/// </summary>
		public virtual bool _IfcSyncRoomZones(string cLimitRoomsWhere, __Array aParams)
		{
			string cQry = "";
			SQLQuery oQry;
			string query = "";
			string cZoneType = "";
			string cClUrl = "";
			string cClType = "";
			bool firstZoneType;

			oQry = new SQLQuery(oProject.Connection, "SELECT * from zone_type ORDER BY name", (__Array)null, (__Usual)false);
			if (!oQry.Success)
			{
				oQry.Close();
				return false;
			}
			else if (oQry.RowCount == 0)
			{
				oQry.Close();
				return true;
			}
			query = "";

			firstZoneType = true;
			__Array aNewParams = new __Array();

			while (!oQry.EOF)
			{
				cZoneType = LibFunc.FromDBToString(oQry.FieldGetByName("name"));
				cClType = LibFunc.FromDBToString(oQry.FieldGetByName("classification_type"));
				cClUrl = LibFunc.FromDBToString(oQry.FieldGetByName("classification_url"));
				// COALESCE(m.zone, sm.zone) gives a room's own zone mapping priority over its
				// standard room's mapping. The LEFT JOINs keep rooms that have neither, with a
				// null zone.
				cQry = "SELECT ? AS zone_type, ? AS classification_type, ? AS classification_url, z.name as zone, COALESCE(z.classification_reference,z.name), r.room_func_no FROM room r LEFT JOIN zone_room_map m ON (r.id = m.room AND m.zone_type = ?) LEFT JOIN zone_std_room_map sm ON (r.rfp_standard_room=sm.room AND sm.zone_type=?) JOIN room_function_structure f ON (r.level = f.id) LEFT JOIN zone z ON (z.name = coalesce(m.zone, sm.zone))WHERE " + cLimitRoomsWhere + " ";
				if (firstZoneType)
				{
					firstZoneType = false;
				}
				else
				{
					query += " UNION ALL ";
				}
				query += cQry;

				RtFunc.AAdd(aNewParams, (__Usual)cZoneType);
				RtFunc.AAdd(aNewParams, (__Usual)cClType);
				RtFunc.AAdd(aNewParams, (__Usual)cClUrl);
				RtFunc.AAdd(aNewParams, (__Usual)cZoneType);
				RtFunc.AAdd(aNewParams, (__Usual)cZoneType);
				LibFunc.AAppend(aNewParams, aParams);
				oQry.Skip(1);
			}

			oQry.Close();

			//query the zones

			query += " ORDER BY 1, 3 ";
			// The rows are ordered by the first and third select columns, zone type then
			// classification URL. They go to UpdateOrCreateSpaceZoneMaps with the
			// galteNix_room_zone_map type name and no extra parameters.
			if (!_UpdateModelUsingQueryFunction(query, aNewParams, "galteNix.galteNix_room_zone_map", new __Array(), "UpdateOrCreateSpaceZoneMaps"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A null or empty aRoomLevels selects every structure row of the project. Otherwise an id
		/// filter is added, with one placeholder per level.
		/// </summary>
		public virtual bool _UpdateRoomFuncStructure(__Array aRoomLevels)
		{
			string cQry;
			__Array aQueryParams;
			uint nLevels;

			cQry = "SELECT name, full_room_level_no(id) as full_no, full_room_level_no(parent) as full_parent_no from room_function_structure where project_id = ?";
			aQueryParams = new __Array(new __Usual[] { (__Usual)oProject.Number });
			nLevels = RtFunc.ALen(aRoomLevels);
			if (nLevels != 0)
			{
				cQry += " AND (id=? " + RtFunc.Replicate(" OR id=?", nLevels - 1) + ")";
				// AddIdBlock appends each level's Id in array order after the project number.
				// Example: 2 levels give " AND (id=? OR id=?)" with parameters [project, id1,
				// id2].
				RtFunc.AEval(aRoomLevels, new AddIdBlock(aQueryParams));
			}

			return _UpdateModelUsingQueryFunction(cQry, aQueryParams, "galteNix.galteNix_room_function_structure", new __Array(new __Usual[] { (__Usual)(lSpaceInsteadOfZones == false) }), "UpdateSpaceStructures");
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool IfcSyncProject(params __Usual[] a)
		{
			__Array aLevels = _GetRoomLevels("", new __Array());
			return _DoIfcSync(aLevels, (__Array)null, true);
		}

		//=====================================================================================================================
		public virtual __Array _GetRoomLevels(string cExtraWhere, __Array aExtraParams)
		{
			// cExtraWhere must be empty or start with AND, and its placeholders must match
			// aExtraParams, which are bound after the project number. Rows come back ordered by
			// full level number. A failed query returns an empty array, which callers treat as
			// having no levels.
			string cSql = "SELECT *, full_room_level_no(id) as full_no FROM room_function_structure f WHERE project_id =? " + cExtraWhere + " ORDER BY full_room_level_no(id)";
			SQLQuery o = new SQLQuery(oProject.Connection, cSql, LibFunc.ArrayMerge(new __Array(new __Usual[] { (__Usual)oProject.Number }), aExtraParams));
			if (!o.Success)
			{
				o.Close();
				return new __Array();
			}
			__Array aLevels = new __Array();
			while (!o.EOF)
			{
				RoomLevel oLevel = new RoomLevel(LibFunc.FromDBToInt(o.FieldGetByName("id")), LibFunc.FromDBToString(o.FieldGetByName("name")), oProject, LibFunc.FromDBToString(o.FieldGetByName("no")), 0);
				// FullNo is filled separately from the computed full_no column, since the
				// constructor takes only the level's own number.
				oLevel.FullNo = LibFunc.FromDBToString(o.FieldGetByName("full_no"));
				RtFunc.AAdd(aLevels, __Usual.op_Implicit((object)oLevel));
				o.Skip(1);
			}
			o.Close();
			return aLevels;
		}

		/// <summary>
		/// Works in one of two modes. With oRoomLevel set, the rooms of that level are loaded from
		/// the database and any incoming aRooms is discarded. Otherwise the given aRooms is used as
		/// it stands. It then runs room cores and zones, reads spaces back, exports RFP/equipment,
		/// and saves values read from the model, depending on the flags. It returns false as soon
		/// as a query, core or zone step fails.
		/// </summary>
		public virtual bool _IfcSyncRooms(__Array aRooms, RoomLevel oRoomLevel, ProgressBarDialog oProgress, bool lUpdateRoomCore, bool lCreateNewSpaces, bool lRfp, bool lEquipment, bool lReadFromModelToDb, bool lCobie)
		{
			string cWhere = "";
			string cSql = "";
			SQLQuery oQry;
			Room oRoom;
			string cProgress = "";
			uint n, nRooms;
			__Array aParams;
			__Array aFlagsToDelete = new __Array();
			IfcRoomReader oIfcReader;
			bool lOnlyCreateNewSpaces, lOnlyUpdateExistingSpaces;
			bool lCanWrite = !oProject.EDM.ReadOnly;
			bool lAllRoomRights = (int)oProject.User.RoomRights == 1;

			// Reached as null only when called outside _DoIfcSync; all standard rooms are then
			// synced first so room syncing has them available.
			if (oExportedStandardRooms == null)
			{
				oExportedStandardRooms = new HashMap();
				if (!_IfcSyncStandardRooms((__Array)null))
				{
					return false;
				}
			}

			// cWhere refers to the aliases r and f, so every query that appends it must alias room
			// as r and join room_function_structure as f. Its parameters are the project number
			// followed by the level id or the room ids.
			cWhere = " deleted IS FALSE and f.project_id = ? ";
			aParams = new __Array(new __Usual[] { (__Usual)oProject.Number });

			if (oRoomLevel != null)
			{
				cWhere += " AND r.level = ? ";
				RtFunc.AAdd(aParams, (__Usual)oRoomLevel.ID);
				aRooms = new __Array();

				// Selects every column the Room constructor reads when built from a query row,
				// including computed RFP and surface-treatment texts and the equipment-list flag.
				cSql = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, ";
				cSql += " r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r ";
				cSql += "  WHERE r.level=? AND r.deleted=FALSE ";
				cSql += " ORDER BY room_func_no ";

				oQry = new SQLQuery(oProject.Connection, cSql, new __Array(new __Usual[] { (__Usual)oRoomLevel.ID }), (__Usual)false);
				if (!oQry.Success)
				{
					oQry.Close();
					return false;
				}
				while (!oQry.EOF)
				{
					oRoom = new Room((int)oQry.FieldGetByName("id"), oProject, oQry, true);
					RtFunc.AAdd(aRooms, __Usual.op_Implicit((object)oRoom));
					oQry.Skip(1);
				}
				oQry.Close();
				// Only level mode sets the "number - name: " progress prefix; for an explicit list
				// the prefix stays empty.
				cProgress = oRoomLevel.Number + " - " + oRoomLevel.Name + ": ";
			}
			else
			{
				// Callers pass a non-empty array here. With zero rooms, the checked subtraction 0
				// - 1 would throw OverflowException. Example: 3 rooms give "AND (r.id=? OR r.id=?
				// OR r.id=?)".
				cWhere += "AND (r.id=? " + RtFunc.Replicate(" OR r.id=?", checked(RtFunc.ALen(aRooms) - 1u)) + ")";
				RtFunc.AEval(aRooms, new AddIdBlock(aParams));
			}
			if (oProgress != null)
			{
				oProgress.AdvanceAndProgress(cProgress);
			}

			// Creating spaces alone restricts the server to new spaces, and updating cores alone
			// restricts it to existing spaces. When both options are chosen, neither restriction
			// flag is sent.
			lOnlyCreateNewSpaces = lCreateNewSpaces && !lUpdateRoomCore;
			lOnlyUpdateExistingSpaces = !lCreateNewSpaces && lUpdateRoomCore;
			// Read-back is checked against RoomRights again, because callers other than _DoIfcSync
			// may pass the flag directly.
			lReadFromModelToDb = lReadFromModelToDb && (int)oProject.User.RoomRights == 1;

			nRooms = RtFunc.ALen(aRooms);
			// For an empty level, the progress position skips the units this level would have
			// used, keeping it in step with the range set in _DoIfcSync. Without a progress
			// dialog, processing continues with the empty list.
			if (nRooms == 0)
			{
				if (oProgress != null)
				{
					oProgress.Position = oProgress.Position + (lReadFromModelToDb ? 1 : 0) + (lRfp || lEquipment ? 1 : 0) + (lUpdateRoomCore || lCreateNewSpaces ? 1 : 0);
					return true;
				}
			}

			if (lCanWrite && (lUpdateRoomCore || lCreateNewSpaces))
			{
				if (oProgress != null)
				{
					oProgress.AdvanceAndProgress(cProgress + Language.GetLang("LANG_ROOMCORE"));
				}

				if (!_IfcSynRoomCores(cWhere, aParams, lOnlyCreateNewSpaces, lOnlyUpdateExistingSpaces, lCobie))
				{
					return false;
				}

				if (oProgress != null)
				{
					oProgress.AppendProgress(cProgress + Language.GetLang("LANG_ZONES"));
				}

				if (!_IfcSyncRoomZones(cWhere, aParams))
				{
					return false;
				}
			}

			// Spaces are read back whenever new spaces are not being created, or when read-back
			// was requested. aRooms and nRooms are replaced by the reader's result, so the loops
			// below use the returned list.
			if (!lCreateNewSpaces || lReadFromModelToDb)
			{
				if (oProgress != null)
				{
					oProgress.AppendProgress(cProgress + Language.GetLang("LANG_READING_FROM_BIM"));
				}
				oIfcReader = new IfcRoomReader(__Usual.op_Implicit((object)oProject));
				aRooms = oIfcReader.ExtractRoomsWithSpaces(aRooms);
				nRooms = RtFunc.ALen(aRooms);
			}

			if (lCanWrite && (lRfp || lEquipment))
			{
				if (oProgress != null)
				{
					oProgress.AdvanceAndProgress(cProgress + (lRfp ? Language.GetLang("LANG_RFP") : "") + (lRfp && lEquipment ? "/" : "") + (lEquipment ? Language.GetLang("LANG_EQUIPMENT") : ""));
				}
				if (lRfp)
				{
					// The spec flags for deletion are fetched only when RFP is exported. Otherwise
					// aFlagsToDelete stays an empty array.
					aFlagsToDelete = _GetSpecFlagsToDelete("rfp");
				}
				oExportedArticles = new HashMap();
				for (n = 1; n <= nRooms; n++)
				{
					VulcanVOGUIClasses.Functions.ApplicationExec(1);
					oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
					// The result is not checked, so a failure for one room does not stop the
					// remaining rooms.
					_UpdateRFPAndEquipmentForRoom(oRoom, lRfp, lEquipment, aFlagsToDelete);
				}
			}

			// Only rooms that received an IfcSpace are saved, with the space saved before its
			// room.
			if (lAllRoomRights && lReadFromModelToDb)
			{
				if (oProgress != null)
				{
					oProgress.AdvanceAndProgress(cProgress + Language.GetLang("LANG_UPDATING_ROOMS"));
				}
				for (n = 1; n <= nRooms; n++)
				{
					oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)n - 1));
					if (oRoom.IfcSpace != null)
					{
						oRoom.IfcSpace.Save();
						oRoom.Save();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Works like _IfcSyncRoomZones but over standard_room, with four bound values per
		/// zone-type branch. cLimitRoomsWhere is inserted as plain text with no parameters, so it
		/// must be empty or a complete WHERE clause, as _IfcSyncStandardRooms builds it.
		/// </summary>
		public virtual bool _IfcSyncStandardRoomZones(string cLimitRoomsWhere)
		{
			string cQry = "";
			SQLQuery oQry;
			string query = "";
			string cZoneType = "";
			string cClUrl = "";
			string cClType = "";
			bool firstZoneType;

			oQry = new SQLQuery(oProject.Connection, "SELECT * from zone_type ORDER BY name", (__Array)null, (__Usual)false);
			if (!oQry.Success)
			{
				oQry.Close();
				return false;
			}
			else if (oQry.RowCount == 0)
			{
				oQry.Close();
				return true;
			}
			query = "";

			firstZoneType = true;
			__Array aParams = new __Array();

			while (!oQry.EOF)
			{
				cZoneType = LibFunc.FromDBToString(oQry.FieldGetByName("name"));
				cClType = LibFunc.FromDBToString(oQry.FieldGetByName("classification_type"));
				cClUrl = LibFunc.FromDBToString(oQry.FieldGetByName("classification_url"));

				cQry = "SELECT ? AS zone_type, ? AS classification_type, ? AS classification_url, z.name as zone, COALESCE(z.classification_reference,z.name), r.room_func_no FROM standard_room r LEFT JOIN zone_std_room_map m ON (r.id = m.room AND m.zone_type = ?) LEFT JOIN zone z ON (z.name = m.zone AND z.zone_type=m.zone_type) " + cLimitRoomsWhere + " ";

				if (firstZoneType)
				{
					firstZoneType = false;
				}
				else
				{
					query += " UNION ALL ";
				}

				query += cQry;

				RtFunc.AAdd(aParams, (__Usual)cZoneType);
				RtFunc.AAdd(aParams, (__Usual)cClType);
				RtFunc.AAdd(aParams, (__Usual)cClUrl);
				RtFunc.AAdd(aParams, (__Usual)cZoneType);

				oQry.Skip(1);
			}

			oQry.Close();

			//query the zones

			query += " ORDER BY 1, 3 ";
			if (!_UpdateModelUsingQueryFunction(query, aParams, "galteNix.galteNix_room_zone_map", new __Array(), "UpdateOrCreateSpaceTypeZoneMaps"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// An empty aIDs exports every standard room. Otherwise the IDs are written directly into
		/// an IN list by Array2String2, with no bound parameters. The same WHERE text then limits
		/// the zone export, so types and zone maps cover the same rooms.
		/// </summary>
		public virtual bool _IfcSyncStandardRooms(__Array aIDs)
		{
			string cQry;
			string cWhere = "";

			cQry = "SELECT room_func_no, name, description FROM standard_room r";
			if (!RtFunc.Empty((__Usual)aIDs))
			{
				cWhere = " WHERE r.id IN (" + LibFunc.Array2String2(aIDs) + ")";
			}

			if (!_UpdateModelUsingQueryFunction(cQry + cWhere, (__Array)null, "galteNix.galtenix_standard_room", (__Array)null, "UpdateOrCreateSpaceTypes"))
			{
				return false;
			}
			if (!_IfcSyncStandardRoomZones(cWhere))
			{
				return false;
			}
			return true;
		}

		public virtual bool _IfcSynRoomCores(string cLimitRoomsWhere, __Array aParams, bool lOnlyCreateNewSpaces, bool lOnlyUpdateExistingSpaces, bool lCobie)
		{
			string cQry = "";
			string cQryDesc = "";
			__VOFloat nAreaMultFactor = new __VOFloat(1d, 0, 1);
			System.Globalization.CultureInfo oCultureInfo = new System.Globalization.CultureInfo("en-US");
			// Areas are multiplied by 1 unless the area-unit preference is "SF", in which case
			// nSquereFeetToSquareMeter is used. The factor is formatted with en-US rules so the
			// SQL always gets a '.' decimal point, whatever the UI culture.
			if (UserPreferenceServiceExtensions.GetPreferenceValue(oProject.AppData, "area-unit") == "SF")
			{
				nAreaMultFactor = nSquereFeetToSquareMeter;
			}
			cQry = "SELECT room_func_no AS func_no, full_room_level_no(level) AS room_level_full_no, r.name, r.description, r.programmed_sqm*" + Convert.ToString(nAreaMultFactor.Value, oCultureInfo.NumberFormat) + " AS programmed_area, ";
			cQry += "r.room_note, ";
			cQry += "r.drawing_no, ";
			cQry += "r.drawing_name, ";
			cQry += "r.arcitect_no, ";
			cQry += "r.user_room_no, ";
			// The colour string is read as hex pairs with 1-based substring offsets: characters
			// 2–3 give alpha, 4–5 red, 6–7 green and 8–9 blue. Example: '#80FF0000' gives a=128,
			// r=255, g=0, b=0.
			cQry += "('x'||substring(color,4,2))::text::bit(8)::int as r, ";
			cQry += "('x'||substring(color,6,2))::text::bit(8)::int as g, ";
			cQry += "('x'||substring(color,8,2))::text::bit(8)::int as b, ";
			cQry += "('x'||substring(color,2,2))::text::bit(8)::int as a ";
			cQry += "FROM room r JOIN room_function_structure f ON (r.level = f.Id) ";
			cQry += "WHERE " + cLimitRoomsWhere + " ORDER BY 1 ";

			// Returns one row per extra description of each room, ordered by room function number.
			cQryDesc = "SELECT r.room_func_no, d.name AS name, d.Value AS data_value FROM room_description d JOIN room r ON (r.Id = d.Room) JOIN room_function_structure f ON (r.level = f.Id) ";
			cQryDesc += "WHERE " + cLimitRoomsWhere + " ORDER BY 1 ";

			if (!_UpdateModelUsingQueryFunction(cQry, aParams, "galteNix.galteNix_room", new __Array(new __Usual[] { (__Usual)(lSpaceInsteadOfZones == false), (__Usual)lOnlyCreateNewSpaces, (__Usual)lOnlyUpdateExistingSpaces }), "UpdateOrCreateSpaces"))
			{
				return false;
			}

			// COBie mode leaves out the extra descriptions and writes only the core space data.
			if (!lCobie)
			{
				if (!_UpdateModelUsingQueryFunction(cQryDesc, aParams, "galteNix.galteNix_room_extra_description", new __Array(), "UpdateOrCreateSpaceExtraDescriptions"))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Writes the project's function-program spec first, then one spec per level. Levels that
		/// are ROOMLEVELTOPITEM instances are skipped, but only after their progress step, so the
		/// count stays levels + 1 as _DoIfcSync expects.
		/// </summary>
		public virtual bool _UpdateFunctionProgram(__Array aRoomLevels, ProgressBarDialog oProgress)
		{
			__Array aFlagsToDelete;
			RoomLevel oLevel;
			uint n, nLevels;

			aFlagsToDelete = _GetSpecFlagsToDelete("function_program");
			if (oProgress != null)
			{
				oProgress.AdvanceAndProgress(Language.GetLang("LANG_FUNCTION_PROGRAM") + " - " + oProject.Name);
			}
			if (!_UpdateSpecData("function_program_project", aFlagsToDelete, (__Usual)oProject.Number, (__Usual)oProject.Number, false))
			{
				return false;
			}
			nLevels = RtFunc.ALen(aRoomLevels);
			for (n = 1; n <= nLevels; n++)
			{
				oLevel = (RoomLevel)__Usual.ToObject(aRoomLevels.__GetElement((int)n - 1));
				if (oProgress != null)
				{
					oProgress.AdvanceAndProgress(Language.GetLang("LANG_FUNCTION_PROGRAM") + " - " + oLevel.Number + " " + oLevel.Name);
				}
				if (RtFunc.IsInstanceOfUsual(__Usual.op_Implicit((object)oLevel), "ROOMLEVELTOPITEM"))
				{
					continue;
				}
				if (!_UpdateSpecData("function_program_level", aFlagsToDelete, (__Usual)oLevel.ID, (__Usual)oLevel.FullNo, false))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// For RFP, data is written or replaced for an unmarked room with RFPType above 0;
		/// otherwise the spec is deleted. RFPType 2 instead links the room to its standard room's
		/// RFP, and exports that standard room's RFP the first time it is met. For equipment, rows
		/// are selected only for an unmarked room that has equipment lists. UpdateOrCreateEquipment
		/// is still called for every room, with a null query when nothing was selected.
		/// </summary>
		public virtual bool _UpdateRFPAndEquipmentForRoom(Room oRoom, bool lRfp, bool lEquipment, __Array aFlagsToDelete)
		{
			SQLQuery oQry = null;
			string cQry, cRes = "";
			string cXmlParams;
			EDMIConnection oConn;
			bool lDelete;
			StandardRoom oStdRoom;

			oConn = oConnection;

			// Update RFP
			if (lRfp)
			{
				bool lCreateNew = !oRoom.IsMarked && oRoom.RFPType > 0;
				lDelete = !lCreateNew;
				if (oRoom.RFPType == 2)
				{
					oStdRoom = new StandardRoom(oRoom.RFPStandardRoom, oProject);
					if (!oExportedStandardRooms.ContainsKey(checked((uint)oRoom.RFPStandardRoom)))
					{
						_UpdateRFPAndEquipmentForStandardRoom(oStdRoom, true, true, aFlagsToDelete);
						oExportedStandardRooms.Put(checked((uint)oRoom.RFPStandardRoom), __Usual.op_Implicit((object)null));
					}
					oConn.DebugQueryResult(oConn.ExecuteQuerySimpleWithSession("galtenix", "LinkRfpToSpaceType", new __Array(new __Usual[] { (__Usual)oRoom.RoomFunctionNumber, (__Usual)oStdRoom.RoomFunctionNumber }), true));
				}
				else
				{
					_UpdateSpecData("rfp", aFlagsToDelete, (__Usual)oRoom.ID, (__Usual)oRoom.RoomFunctionNumber, lDelete);
				}
			}

			// Update Equipment
			if (lEquipment)
			{
				// Sums the gross quantity per article for this room, counting only articles marked
				// to_be_drawn.
				cQry = "SELECT a.article_id, a.article_func_no, COALESCE(a.bim_id, a.article_func_no) AS bimid, article_name, room_func_no, o.name as room_name, SUM(gross) as quantity ";
				cQry += "FROM article_occurence('room', ?) o ";
				cQry += "JOIN article a USING (article_id) WHERE to_be_drawn IS TRUE ";
				cQry += "GROUP BY 1,2,3,4,5,6 ";
				cQry += "ORDER BY 4,5";
				if (!oRoom.IsMarked && oRoom.HasAnyEquipmentLists)
				{
					cRes = cQry;
				}
				else
				{
					cRes = "";
				}
				if (!RtFunc.Empty((__Usual)cRes))
				{
					oQry = new SQLQuery(oProject.Connection, cRes, new __Array(new __Usual[] { (__Usual)oRoom.ID }), (__Usual)false);
					if (!oQry.Success)
					{
						return false;
					}
					HashMap artLocal = new HashMap();
					Article oChkArt;
					int chkArtNr;
					// Articles not yet in oExportedArticles are collected into artLocal and
					// exported through IfcArticleWriter before the equipment rows that refer to
					// them.
					while (!oQry.EOF)
					{
						chkArtNr = (int)oQry.FieldGetByName("article_id");
						if (!oExportedArticles.ContainsKey(checked((uint)chkArtNr)))
						{
							oChkArt = new Article((int)oQry.FieldGetByName("article_id"), oProject, (SQLQuery)null, false);
							oChkArt.ArticleNumber = LibFunc.FromDBToString(oQry.FieldGetByName("article_func_no"));
							oChkArt._BimID = LibFunc.FromDBToString(oQry.FieldGetByName("bimid"));
							oChkArt.Name = LibFunc.FromDBToString(oQry.FieldGetByName("article_name"));
							oExportedArticles.Put(checked((uint)chkArtNr), __Usual.op_Implicit((object)oChkArt));

							artLocal.Put(checked((uint)chkArtNr), __Usual.op_Implicit((object)oChkArt));
						}
						oQry.Skip(1);
					}
					if (!artLocal.IsEmpty())
					{
						IfcArticleWriter oa = new IfcArticleWriter(oProject);
						oa._IfcSyncArticles(artLocal.Values, (ArticleLevel)null, true, (ProgressBarDialog)null);
					}
					// The query is rewound so BuildXMLParamsFromSQLQuery can read every row again.
					oQry.GoTop();
				}

				cXmlParams = oConnection.BuildXMLParamsFromSQLQuery(oQry, "galteNix.galteNix_equipment", new __Array(new __Usual[] { (__Usual)oRoom.RoomFunctionNumber }));
				var res = oConnection.ExecuteQueryXmlParam("galteNix", "UpdateOrCreateEquipment", cXmlParams, true);
				oConnection.DebugQueryResult(res);
				if (oQry != null)
				{
					oQry.Close();
				}
			}

			return true;
		}

		/// <summary>
		/// Writes the standard room's RFP spec when lRfp is set. It always returns true, whatever
		/// _UpdateSpecData returns.
		/// </summary>
		public virtual bool _UpdateRFPAndEquipmentForStandardRoom(StandardRoom oRoom, bool lRfp, bool lEquipment, __Array aFlagsToDelete)
		{
			if (lRfp)
			{
				_UpdateSpecData("standard_rfp", aFlagsToDelete, (__Usual)oRoom.ID, (__Usual)oRoom.RoomFunctionNumber, false);
			}
			return true;
		}

		/// <summary>
		/// Updates the project without the planned area, then syncs the given rooms with core
		/// update, space creation and RFP. It then reads spaces back to assign them to the rooms
		/// and refreshes the viewer. Returns false for an empty array or when any step fails.
		/// </summary>
		public virtual bool CreateSpacesFromRooms(__Array aRooms, ProgressBarDialog oProgress)
		{
			if (RtFunc.Empty((__Usual)aRooms))
			{
				LibFunc.DebugOutput("ERROR: Unable to sync - empty rooms");
				return false;
			}

			if (_UpdateProject(false))
			{
				if (_IfcSyncRooms(aRooms, (RoomLevel)null, oProgress, true, true, true, false, false, false))
				{
					IfcRoomReader oIfcReader = new IfcRoomReader(__Usual.op_Implicit((object)oProject));
					oIfcReader.ReadAndAssignSpacesToRooms(aRooms, false);
					EDMConnectionManager oEdmConnectionManager = EDMConnectionManager.CreateWithExistingConnection(oProject, oConnection);
					oEdmConnectionManager.UpdateViewerModel(true);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a temporary model holding the project, the chosen standard rooms as space types,
		/// and their RFP data, then downloads it to cFilePath. oConnection is replaced by the
		/// temporary model's connection and keeps pointing to it afterwards. The progress range is
		/// one unit per standard room plus two, for the project and standard-room steps.
		/// </summary>
		public virtual bool ExportSpaceTypes(__Array aStandardRooms, string cFilePath, bool lAsXML)
		{
			ProgressBarDialog oProgress = null;
			__Array aFlagsToDelete;
			int i;
			EDMTempConnectionManager oEdmeManager = new EDMTempConnectionManager(oProject);
			oConnection = null;
			try
			{
				oConnection = oEdmeManager.OpenTemporaryModel();
			}
			catch (EdmManagerException e)
			{
				LibFunc.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, null);
			}
			catch (EdmException e)
			{
				LibFunc.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, null);
			}
			if (oConnection == null)
			{
				return false;
			}
			try
			{
				oProgress = new ProgressBarDialog(__Usual.op_Implicit((object)null));
				oProgress.Icon = __Usual.op_Implicit((object)new Icon(__Usual.op_Implicit((object)new Resource_IDT_HOUR_GLASS()), __Usual._NIL, 16, 16));
				oProgress.Show(3);
				oProgress.Range = new Range(0, checked(RtFunc.ALen(aStandardRooms) + 2u));
				oProgress.UnitSize = 1;
				oProgress.AdvanceAndProgress(Language.GetLang("LANG_PROJECT"));
				if (!_UpdateProject(false))
				{
					oEdmeManager.CloseTemporaryModel();
					oProgress.EndDialog(0);
					return false;
				}
				oProgress.AdvanceAndProgress(Language.GetLang("LANG_STANDARD_ROOMS"));

				// AEvalA replaces each element with the block's result, so it runs on a clone to
				// turn the rooms into IDs without changing the caller's array.
				_IfcSyncStandardRooms(RtFunc.AEvalA(RtFunc.AClone(aStandardRooms), new GetIdBlock()));
				aFlagsToDelete = _GetSpecFlagsToDelete("rfp");
				for (i = 1; i <= (int)RtFunc.ALen(aStandardRooms); i++)
				{
					oProgress.AdvanceAndProgress(Language.GetLang("LANG_RFP"));
					_UpdateRFPAndEquipmentForStandardRoom((StandardRoom)__Usual.ToObject(aStandardRooms.__GetElement(i - 1)), true, false, aFlagsToDelete);
				}
				return oEdmeManager.DownloadTemporaryModelToFile(cFilePath, lAsXML);
			}
			catch (EdmManagerException e)
			{
				LibFunc.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, null);
			}
			catch (EdmException e)
			{
				LibFunc.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, null);
			}
			finally
			{
				if (oProgress != null)
				{
					oProgress.EndDialog(1);
				}
				try
				{
					oEdmeManager.CloseTemporaryModel();
				}
				catch (EdmManagerException e)
				{
					LibFunc.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, null);
				}
				catch (EdmException e)
				{
					LibFunc.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, null);
				}
			}
			// Reached only after one of the exceptions above has been caught and shown.
			return false;
		}

		public virtual bool IfcSyncLevels(__Array aRoomLevels)
		{
			// Syncs the given levels with whole-project mode off, so only their structure rows are
			// written.
			return _DoIfcSync(aRoomLevels, (__Array)null, false);
		}

		/// <summary>
		/// Writes the room function number to the space first, and does nothing else if that fails.
		/// lUpdateRoom saves the space, passing !lNewRoom, then saves and reloads the room.
		/// lUpdateSpace pushes only this room's core data to the model.
		/// </summary>
		public virtual bool LinkSpaceAndRoom(IfcSpace oSpace, Room oRoom, bool lNewRoom, bool lUpdateRoom, bool lUpdateSpace)
		{
			bool lRes = true;
			if (!WriteFunctionNumberToIfcSpace(oSpace, oRoom))
			{
				lRes = false;
			}
			else
			{
				if (lUpdateRoom)
				{
					oSpace._Save(!lNewRoom);
					oRoom.Save();
					oRoom.Load((SQLQuery)null);
				}
				if (lUpdateSpace)
				{
					lRes = this._IfcSyncRooms(new __Array(new __Usual[] { __Usual.op_Implicit((object)oRoom) }), (RoomLevel)null, (ProgressBarDialog)null, true, false, false, false, false, false);
				}
			}
			return lRes;
		}

		//Does minimum needed to link.
		public virtual bool WriteFunctionNumberToIfcSpace(IfcSpace oSpace, Room oRoom)
		{
			// Needs a non-null space and room, and an IfcSpace/RoomFunctionNumber entry in the
			// connection's configuration. The in-memory link between space and room is set only
			// after the server write succeeds.
			bool lRes = true;

			if (oSpace == null)
			{
				lRes = false;
			}
			else if (oRoom == null)
			{
				lRes = false;
			}
			else
			{
				IfcConfiguration oEdmiCfg = oConnection.Configuration;
				IfcConfigurationAttribute oConfigAttr = oEdmiCfg.GetAttribute("IfcSpace", "RoomFunctionNumber");
				if (oConfigAttr == null)
				{
					string cMessage = LibFunc.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new __Array(new __Usual[] { (__Usual)"IfcSpace", (__Usual)"RoomFunctionNumber", (__Usual)oEdmiCfg.Name }));
					new ErrorBox(__Usual._NIL, cMessage).Show();
					lRes = false;
				}
				else
				{
					if (!oConnection.DebugQueryResult(oConnection.ExecuteQuerySimpleWithSession("galtenix", "WriteFunctionNumberToIfcSpace", new __Array(new __Usual[] { (__Usual)oSpace.ID, (__Usual)oRoom.RoomFunctionNumber }), true)))
					{
						string txt = "Unable to link room to space. Unable to write room function number (the key) using configuration: '{0}'. Key attribute (room function number): {1}";
						new ErrorBox(__Usual._NIL, string.Format(txt, oEdmiCfg.Name, oConfigAttr.SelectStatement)).Show();
						lRes = false;
					}
					else
					{
						oSpace.Room = oRoom;
						oRoom.IfcSpace = oSpace;
					}
				}
			}
			return lRes;
		}

		/// <summary>
		/// Appends each element's Id to aTarget in evaluation order, so bound parameters line up
		/// with the generated "id=?" placeholders.
		/// </summary>
		private sealed class AddIdBlock : Codeblock
		{
			private readonly __Array aTarget;

			internal AddIdBlock(__Array aTarget) : base(1)
			{
				this.aTarget = aTarget;
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual uItem = Codeblock._BlockArg(args, 0);
				return RtFunc.AAdd(aTarget, RtFunc.IVarGet(__Usual.ToObject(uItem), "Id"));
			}
		}

		/// <summary>
		/// Returns the element's Id, which lets AEvalA turn an array of objects into an array of
		/// IDs.
		/// </summary>
		private sealed class GetIdBlock : Codeblock
		{
			internal GetIdBlock() : base(1)
			{
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual uItem = Codeblock._BlockArg(args, 0);
				return RtFunc.IVarGet(__Usual.ToObject(uItem), "Id");
			}
		}

		/// <summary>
		/// Used as an ASort comparator; it returns true when x's RoomFunctionNumber is less than or
		/// equal to y's, giving ascending order.
		/// </summary>
		private sealed class RoomFunctionNumberOrderBlock : Codeblock
		{
			internal RoomFunctionNumberOrderBlock() : base(2)
			{
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual x = Codeblock._BlockArg(args, 0);
				__Usual y = Codeblock._BlockArg(args, 1);
				return (__Usual)(RtFunc.IVarGet(__Usual.ToObject(x), "RoomFunctionNumber") <= RtFunc.IVarGet(__Usual.ToObject(y), "RoomFunctionNumber"));
			}
		}
	}
}
