using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes {
/// <summary>
/// Standard-room log of the standard room's own fields (beside the RFP and equipment logs).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleStdRoomCoreLogs	: LogRecordManagerSimpleStdRoomLogs {
        public LogRecordManagerSimpleStdRoomCoreLogs(Project oProject) : base(oProject)
        {
        }

	}
}
