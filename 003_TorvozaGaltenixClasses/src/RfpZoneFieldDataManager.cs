/*
 * Serves the RFP field data of one zone. LoadById reads the zone row, builds a Zone with a
 * ZoneType parent and makes it the current item. Both Create overloads then bind each new
 * RfpZoneFieldData to that item. Get reads the zone's rfp_data_zone rows, keyed by zone type name
 * and zone name.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Languages;
using VulcanRTFuncs;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Data manager for the RFP field data of a zone.
	/// </summary>
	public class RfpZoneFieldDataManager : FieldDataManager, Domain.Services.DynGUI.IRoomGroupRdsFieldDataManager
	{
		public RfpZoneFieldDataManager(Project oProject)
			: base(oProject)
		{
		}

		/// <summary>
		/// Compares the permission enums as ints, so this is true when the user's RoomRights are at
		/// or above PermissionLevel.Read.
		/// </summary>
		public override bool ReadOnly { get { return (int)oProject.User.RoomRights >= (int)global::Domain.PermissionLevel.Read; } }

		public override void LoadById( int nID )
		{
			SQLQuery oQuery = new SQLQuery( oProject.Connection,
											"SELECT * FROM zone WHERE id=?",
											new __Array(new __Usual[] { nID }) );
			// A failed query or an unknown id leaves the current item unchanged.
			if (!(oQuery.Success && !oQuery.EOF))
				return;

            ZoneType oZT = new ZoneType(
                oQuery.FieldGetIntByName("zone_type_id"),
                oQuery.FieldGetStringByName("zone_type"),
                oProject
                );


            Zone oZ = new Zone(
                nID,
                oQuery.FieldGetStringByName("name"),
                oQuery.FieldGetStringByName("zone_type"),
                oProject);

            oZ.Parent = oZT;

			// The parent type is attached before Load reads the rest of the row.
			oZ.Load( oQuery );
			Item = oZ;
		}

		public override DynamicFieldData Create( Vo.Library.SQLQuery oQuery )
		{
			return _Append( new RfpZoneFieldData( oQuery, oProject, oItem ) );
		}

		public override DynamicFieldData Create( Domain.DynGui.FieldCache oFieldCache )
		{
			return _Append(new RfpZoneFieldData(oFieldCache, oProject, oItem));
		}

		public override __Array Get( string cFlagNo )
		{
			// With no loaded zone there is nothing to key the query on, so null is returned.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
				return null;

			Zone zone = (Zone)oItem;

			return _Get(cFlagNo,
				@"SELECT d.*, f.type FROM rfp_data_zone d NATURAL JOIN rfp_field f WHERE zone_type=? AND zone=? ORDER BY flag_no, group_no, group_element_no, field_no",
				new __Array(new __Usual[] { zone.ZoneType.Name, zone.Name }));
		}

		public override Boolean MarkElements
		{
			get { return false; }
		}
	}
}
