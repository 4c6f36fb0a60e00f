/*
 * Narrows standard room logs to one equipment list type. GetLogQuery adds a condition on
 * log.equipment_list_type_id and then lets the base class build the query. ToString returns the
 * inherited cLogViewSubType.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Domain.DynGui;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleStdRoomEquipmentLogs	: LogRecordManagerSimpleStdRoomLogs {
		protected Domain.EquipmentListType oListType;

		public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction) {
			dynamic aReturn;
			// The list type condition goes onto a new SearchViewWindowResult built from
			// oRestriction, not onto oRestriction itself.
			var oNewRestriction = new SearchViewWindowResult(oRestriction);
			oNewRestriction.AddWhereCondition("AND", "log.equipment_list_type_id = ?", new Vulcan.__Array(new Vulcan.__Usual[] {oListType.Id}), "", "", "");
			aReturn = base.GetLogQuery(oNewRestriction);
			return aReturn;
		}

		public override string  ToString	() {
			var result	=cLogViewSubType;
			return result;
		}
		        /// <summary>The project and the item list the log is narrowed to (LogViewWindowItem).</summary>
        public LogRecordManagerSimpleStdRoomEquipmentLogs(Project oProject, Domain.EquipmentListType oListType) : base(oProject)
        {
            this.oListType = oListType;
        }

	}
}
