/*
 * A multiple-log manager for the function program whose only own behaviour is to use the project's
 * function program window cache. Its constructor just passes the project on to the base class.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Domain.DynGui;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleFunctionProgramLogs	: LogRecordManagerMultipleLogs {
		public override WindowCache WindowCache {
			get {
				return oProject.FunctionProgramWindowCache;
			}
		}
        public LogRecordManagerSimpleFunctionProgramLogs(Project oProject) : base(oProject)
        {
        }

	}
}
