using System;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	public partial class OccurrenceSpecColumn : AbstractDynamicDBRecordColumnByMethod {
		/// <summary>
		/// Collects one column per non-GUI field across all flags, groups and elements, including
		/// fields under disabled flags.
		/// </summary>
		public static Vulcan.__Array Build(Domain.DynGui.WindowCache oCache) {
			var retVal = new Vulcan.__Array();
			foreach(var f in oCache.Flags) {
				foreach(var g in f.Groups) {
					foreach(Domain.DynGui.GroupElementCache e in g.GroupElements) {
						foreach(var d in e.Fields) {
							// GUI-only fields hold no data and get no column.
							if (d.IsGui) continue;
							AAdd(retVal, new OccurrenceSpecColumn(d));
						}
					}
				}
			}
			return retVal;
		}
	}
}
