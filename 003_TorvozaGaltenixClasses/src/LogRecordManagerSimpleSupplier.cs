using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes {
/// <summary>
/// Log of suppliers (LogViewWindowItem shows it with the purchase and the Midafen logs).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleSupplier	: LogRecordManagerSimpleLogs {
        public LogRecordManagerSimpleSupplier(Project oProject) : base(oProject)
        {
        }

	}
}
