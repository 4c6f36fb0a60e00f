using Vulcan;
namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// A column of one dynamic field whose value the list's rows hand out through a method (GETDYNDATA
	/// with the field): CreateDynDataQueryParts selects it under the column's alias through a left
	/// join of its data row, and the rows keep it (AddDynData).
	/// </summary>
	public class DynamicDBRecordColumnByMethod : AbstractDynamicDBRecordColumnByMethod {
		public DynamicDBRecordColumnByMethod(Domain.DynGui.FieldCache oField, string cPrefix, string cJoin, __Symbol sMethodName)
			: base(oField.FieldGroupName, VulcanRTFuncs.Functions.Symbol2String(sMethodName), 1, oField.No, new __Usual((object)oField), 10, Infrastructure.FieldDataTypeHelper.GetFieldDatabaseValue(oField.Type), 4, 0) {
			this.oField = oField;
			this.cAttributeID = oField.No;
			this.cTablePrefix = cPrefix;
			this.cGetDataAttribute = cPrefix + oField.No;
			this.cSelectDataAttribute = this.cGetDataAttribute + "." + DynamicDBRecordColumn.DataAttribute(oField);
			this.cTableAndJoin = System.String.Format(cJoin, this.cGetDataAttribute);
			this.aJoinParams = DynamicDBRecordColumn.JoinParams(oField);
		}
	}
}
