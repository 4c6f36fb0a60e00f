using System;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	public partial class OccurrenceSpecColumn : AbstractDynamicDBRecordColumnByMethod {
		/// <summary>
		/// A specification (item type) field of an occurrence's item: read from article_data of
		/// the item (alias a in the occurrence queries) through a left join under its own alias.
		/// </summary>
		public OccurrenceSpecColumn(Domain.DynGui.FieldCache oField)
			: base(oField.FieldGroupName, "GETDYNDATA", 1, oField.No, new Vulcan.__Usual((object)oField), 10, Infrastructure.FieldDataTypeHelper.GetFieldDatabaseValue(oField.Type), 4, 0) {
			this.oField = oField;
			this.cAttributeID = oField.No;
			this.cTablePrefix = "spec";
			this.cGetDataAttribute = this.cTablePrefix + oField.No;
			this.cSelectDataAttribute = this.cGetDataAttribute + "." + DynamicDBRecordColumn.DataAttribute(oField);
			this.cTableAndJoin = System.String.Format("article_data {0} ON (a.article_id = {0}.article_id AND {0}.flag_no = ? AND {0}.group_no = ? AND {0}.group_element_no = ? AND {0}.field_no = ?) ", this.cGetDataAttribute);
			this.aJoinParams = DynamicDBRecordColumn.JoinParams(oField);
		}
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
							AAdd(retVal, new Vulcan.__Usual((object)new OccurrenceSpecColumn(d)));
						}
					}
				}
			}
			return retVal;
		}
	}
}
