/*
 * Log record that also loads the room named by the row's room column. Load fills the common log
 * fields first. It then builds a Room from the same query row and returns true.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vo.Library;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordRoom	: LogRecordNew {
		protected Room oRoom;

		public override bool Load(SQLQuery oQuery) {
			base.Load(oQuery);

			oRoom = new Room((int)oQuery.FieldGetByName("room"), oProject, oQuery, true);
			return true;

		}
		public LogRecordRoom(int nID, Project oProject, string cTableName, string cLogName) : base(nID, oProject, cTableName, cLogName) {
		}

		public virtual Room Room {
			get {
				return oRoom;
			}
		}
	}
}
