/*
 * Base for the purchase log managers that adds dynamic flags. DynFlagsForLog returns null when
 * cFlagPlacement is empty. Otherwise it returns the tender window cache's flags for that placement
 * as an array.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Domain.DynGui;
using Vo.Library;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimplePurchase	: LogRecordManagerSimpleLogs {
        public LogRecordManagerSimplePurchase(Project oProject) : base(oProject)
        {
        }

		protected string cFlagPlacement;
		public override Vulcan.__Array DynFlagsForLog {
			get {
				dynamic result;
				if (Empty(cFlagPlacement))
					result = null;
				else {
					var oCache = oProject.TenderWindowCache;
					// GetFlagsWithPlacement's result is converted with ToVoArray so the property
					// can return a Vulcan array.
					result = global::Library.Functions.ToVoArray(oCache.GetFlagsWithPlacement(cFlagPlacement));
				}
				return result;
			}
		}
	}
}
