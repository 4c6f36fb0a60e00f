/*
 * Mirrors the current surface treatment manager but creates history field data and passes a stored
 * history date as the second argument of get_room_surface_treatment. Unlike the other managers in
 * these files, it reports MarkElements as true.
 */
using Vo.Library;
using Vulcan;
using soltaDex;
using System.ServiceModel;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	public class RoomSurfaceTreatmentHistoryFieldDataManager : FieldDataManager
	{
		/// <summary>
		/// Passed to the query unchanged, as the text given to the constructor; it is empty if the
		/// constructor receives an empty string.
		/// </summary>
		protected string cHistoryDate = "";

		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			return this._Append(new RoomSurfaceTreatmentHistoryFieldData(oQuery, oProject, oItem));
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			return this._Append(new RoomSurfaceTreatmentHistoryFieldData(oFieldCache, oProject, oItem));
		}

		public override __Array Get(string cFlagNo)
		{
			// The two placeholders take the item's ID and then cHistoryDate, in that order.
			__Array aRet = this._Get(cFlagNo,
				"SELECT t.*, f.type, f.read_only FROM get_room_surface_treatment(?,?) t JOIN room_surface_treatment_field f USING (flag_no, group_no, group_element_no, field_no)",
				new __Array(new __Usual[] { (__Usual)((DBRecord)oItem).ID, (__Usual)cHistoryDate }));
			return aRet;
		}

		public RoomSurfaceTreatmentHistoryFieldDataManager(Project oProject, string cHistoryDate)
			: base(oProject)
		{
			this.cHistoryDate = cHistoryDate;
		}

		public override bool MarkElements
		{
			get
			{
				return true;
			}
		}
	}
}
