/*
 * Creates one DynamicImportAttribute per importable dynamic field of a window: fields of disabled
 * flags are never visited, and fields marked IsGui or ReadOnly are skipped.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	public class DynamicImportAttributeBuilder {
		public static Vulcan.__Array Build(Domain.DynGui.WindowCache oCache, FieldDataManager oFM, Project oProject) {
			var retVal = new Vulcan.__Array();
			foreach(var f in oCache.Flags) {
				if (!f.Enabled) continue;
				foreach(var g in f.Groups) {
					foreach(Domain.DynGui.GroupElementCache e in g.GroupElements) {
						foreach(var d in e.Fields) {
							if (d.IsGui || d.ReadOnly) continue;
							AAdd(retVal, __Usual.op_Implicit(new DynamicImportAttribute(d, oFM, oProject)));
						}
					}
				}
			}
			return retVal;
		}
	}
}
