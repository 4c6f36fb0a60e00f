using System;
using Domain;
using Domain.Services;
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
	/// <summary>Base Class for Dynamically Created DBRecordColumns (Search Columns, exclusive list Columns and Info Lists</summary>
	public class DynamicDBRecordColumn : DBRecordListColumnExtra {
		/// <summary>
		/// The field, its id (flag, group, group element and field numbers) and the table prefix
		/// its per-column alias starts with.
		/// </summary>
		private Domain.DynGui.FieldCache oField;
		private string cAttributeID;
		private string cTablePrefix;
		public virtual String AttributeID{
			get { return cAttributeID;}}
		public virtual String TablePrefix{
			get { return cTablePrefix;}}
		public virtual Domain.DynGui.FieldCache FieldCache{
			get { return oField;}}
		/// <summary>
		/// A column of one dynamic field read through a left join of its data row: cJoin names the
		/// data table with {0} for the alias (prefix and field id) and four placeholders, bound to
		/// the field's flag, group, group element and field numbers; the value column is the one
		/// the field's type stores in.
		/// </summary>
		public DynamicDBRecordColumn(Domain.DynGui.FieldCache oField, string cPrefix, string cJoin)
			: base(oField.FieldGroupName, new Vulcan.__Symbol(cPrefix + oField.No), 10, Infrastructure.FieldDataTypeHelper.GetFieldDatabaseValue(oField.Type), 4, 0,
				cPrefix + oField.No + "." + DataAttribute(oField), cPrefix + oField.No, String.Format(cJoin, cPrefix + oField.No), true, JoinParams(oField))
		{
			this.oField = oField;
			this.cAttributeID = oField.No;
			this.cTablePrefix = cPrefix;
		}
		/// <summary>The data column a field's value is stored in, by its type (as DynamicFieldData.FieldType picks it).</summary>
		public static string DataAttribute(Domain.DynGui.FieldCache oField) {
			switch (Infrastructure.FieldDataTypeHelper.GetFieldDatabaseValue(oField.Type)) {
				case "N": return "numeric_data";
				case "l": return "logical_data";
				case "X": return "html_data";
				default: return "text_data";
			}
		}
		/// <summary>The values of a data join's four placeholders.</summary>
		public static Vulcan.__Array JoinParams(Domain.DynGui.FieldCache oField) {
			return new Vulcan.__Array(new Vulcan.__Usual[] { oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo });
		}
	}
}
