/*
 * Loads the rooms of a project as Room objects through one SQL query. _BuildQuery picks the row
 * set: an advanced search over the whole project, an explicit list of room ids, a zone, or every
 * room below a level. It then appends the extra-column parts from _BuildQueryParts and any search
 * parts, and fills aParams in placeholder order. _GetRoomsFromQuery runs the query, builds one
 * Room per row and stores each row's extra-column values in aExtraColData at the same position as
 * its room.
 */
using SQLQuery = Vo.Library.SQLQuery;

namespace Torvoza.Galtenix.Classes
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::System.Runtime.InteropServices;
	using global::Vulcan;
	using global::VulcanRTFuncs;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomCollectionManager : ItemAttributeCollectionManager
	{


		protected bool lShowDeletedRooms;
		protected Project oProject;

		private string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
		{

			__Array aLocalParams = new __Array(new __Usual[0]);
			string cQuery, cQueryFrom = "", cQueryWhere = "", cColumnParts = "";
			bool lIsSearchOperation;

			__Array aWhereParams = null;

			QueryPartsResult oQueryParts;

			aWhereParams = new __Array(new __Usual[0]);

			oQueryParts = _BuildQueryParts();

			// A search result takes precedence: aOnlyRooms and oLevel are then not used.
			lIsSearchOperation = oAdvancedSearchRes != null;

			cColumnParts = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists ";
			cColumnParts += oQueryParts == null ? "" : oQueryParts.SelectPart;


			if (lIsSearchOperation)
			{

				cQueryFrom = " FROM room_function_structure f, room r ";
				cQueryWhere = " WHERE f.project_id = ? AND r.level=f.id ";
				Functions.AAdd(aWhereParams, (__Usual)oProject.Number);

			}
			else
			{

				// The Empty check keeps the list non-empty, so ALen - 1 cannot wrap around as an
				// unsigned value; for three ids the clause is " WHERE (r.id=?  OR r.id=? OR
				// r.id=?)".
				if (!Functions.Empty((__Usual)aOnlyRooms))
				{

					cQueryFrom = " FROM room r ";
					cQueryWhere = " WHERE (r.id=? " + Functions.Replicate(" OR r.id=?", Functions.ALen(aOnlyRooms) - 1u) + ")";

					uint dwRooms = Functions.ALen(aOnlyRooms);
					for (uint j = 1; j <= dwRooms; j++)
					{
						Functions.AAdd(aWhereParams, aOnlyRooms.__GetElement((int)j - 1));
					}

				}
				else if (Functions.IsInstanceOf(oLevel, "ZONE"))
				{
					cQueryFrom = " FROM room_function_structure f JOIN room r ON (f.id=r.level) LEFT JOIN zone_std_room_map sm ON (sm.room=r.rfp_standard_room) LEFT JOIN zone_room_map zm ON (zm.room = r.id)";
					// A room matches a zone either directly through zone_room_map or through its
					// standard room in zone_std_room_map, the latter only for rfp_type 2 or 3.
					// That is why the zone name and zone type name are each added twice, in
					// placeholder order.
					cQueryWhere = " WHERE ((zm.zone = ? AND zm.zone_type = ?) OR (sm.zone = ? AND sm.zone_type= ? AND (r.rfp_type = '2' OR r.rfp_type='3'))) AND f.project_id=?";
					Zone oZone = (Zone)(object)oLevel;
					Functions.AAdd(aWhereParams, (__Usual)oZone.Name);
					Functions.AAdd(aWhereParams, (__Usual)oZone.ZoneType.Name);
					Functions.AAdd(aWhereParams, (__Usual)oZone.Name);
					Functions.AAdd(aWhereParams, (__Usual)oZone.ZoneType.Name);
					Functions.AAdd(aWhereParams, (__Usual)oProject.Number);

				}
				else
				{

					cQueryFrom = " FROM get_room_below_level(?) rid(rid int4), room r ";
					cQueryWhere = " WHERE rid.rid = r.id ";
					// This id goes to aLocalParams, not aWhereParams, because its placeholder sits
					// in the FROM clause ahead of every joined fragment.
					Functions.AAdd(aLocalParams, (__Usual)((DBRecord)oLevel).ID);

				}

			}

			// FROM fragments are added in a fixed order (column joins, search joins, then both
			// left joins), and their parameters follow the same order so each ? lines up with its
			// value.
			if (oQueryParts != null)
			{
				cQueryFrom += oQueryParts.FromPart;

				global::Library.Functions.AAppend(aLocalParams, oQueryParts.FromParams);

			}


			if (oAdvancedSearchRes != null)
			{
				cQueryFrom += oAdvancedSearchRes.FromPart;

				global::Library.Functions.AAppend(aLocalParams, oAdvancedSearchRes.FromParams);

			}


			if (oQueryParts != null)
			{
				cQueryFrom += oQueryParts.LeftFromPart;

				global::Library.Functions.AAppend(aLocalParams, oQueryParts.LeftFromParams);
			}

			if (oAdvancedSearchRes != null)
			{
				cQueryFrom += oAdvancedSearchRes.LeftFromPart;

				global::Library.Functions.AAppend(aLocalParams, oAdvancedSearchRes.LeftFromParams);

			}


			if (!lShowDeletedRooms)
			{
				cQueryWhere += " AND deleted=FALSE ";
			}

			cQuery = cColumnParts + cQueryFrom + cQueryWhere;



			// FROM parameters precede WHERE parameters, and the search WHERE parameters come last,
			// matching where their placeholders appear in cQuery.
			global::Library.Functions.AAppend(aParams, aLocalParams);
			global::Library.Functions.AAppend(aParams, aWhereParams);

			if (lIsSearchOperation)
			{
				cQuery += " AND ";
				cQuery += oAdvancedSearchRes.WherePart;

				global::Library.Functions.AAppend(aParams, oAdvancedSearchRes.WhereParams);

				cQuery += " ORDER BY r.room_func_no ";

			}
			else
			{

				cQuery += " ORDER BY r.room_func_no ";

			}


			return cQuery;
		}

		public virtual __Array _GetRoomsFromQuery(string cQuery, __Array aParams)
		{
			SQLQuery oQuery;
			__Array aRooms;
			aRooms = new __Array(new __Usual[0]);

			if (Functions.Empty((__Usual)cQuery))
			{
				return null;
			}

			oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, oProject.Debug, false);


			// A failed query yields null, as an empty query string does, rather than an empty
			// array.
			if (!oQuery.Success)
			{
				((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Close();
				return null;
			}

			// Reset on each load; entry n holds the extra-column values for room n of the returned
			// array.
			aExtraColData = new __Array(new __Usual[0]);

			while (!((Torvoza.Galtenix.Library.CSQLQuery)oQuery).EOF)
			{

				Room oRoom;

				oRoom = new Room((int)((Torvoza.Galtenix.Library.CSQLQuery)oQuery).FieldGetByName("id"), oProject, oQuery, true);



				Functions.AAdd(aRooms, __Usual.op_Implicit(oRoom));

				__Array aColData = _FillExtraDataForRow(oQuery);
				Functions.AAdd(aExtraColData, (__Usual)aColData);


				((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Skip(1);
			}

			((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Close();

			return aRooms;
		}
	}
}
