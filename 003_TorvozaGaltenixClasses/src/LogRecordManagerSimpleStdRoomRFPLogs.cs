/*
 * Standard room log manager whose only change is to read windows through the project's RFP window
 * cache.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Domain.DynGui;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleStdRoomRFPLogs	: LogRecordManagerSimpleStdRoomLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.RFPWindowCache;
			}
		}
        public LogRecordManagerSimpleStdRoomRFPLogs(Project oProject) : base(oProject)
        {
        }

	}
}
