/*
 * Builds the extra select columns and left joins that list columns for dynamic fields need.
 * Subclasses fill the protected alias, value column, join text and join parameters.
 * CreateDynDataQueryParts collects these from every included column of this kind into one
 * FieldQueryParts, whose shared parameter array receives each column's join values in join order.
 */
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	/// <summary>Base Class for Dynamically Created DBRecordColumns Using transformation methods</summary>
	public abstract class AbstractDynamicDBRecordColumnByMethod : DBRecordListColumn {
		protected Domain.DynGui.FieldCache oField;
		protected string cAttributeID;
		protected string cGetDataAttribute;
		protected string cSelectDataAttribute;
		protected string cTablePrefix;
		protected string cTableAndJoin;
		protected Vulcan.__Array aJoinParams;
		/// <summary>The list column's own arguments (DBRecordListColumn's); the subclasses set the query parts.</summary>
		protected AbstractDynamicDBRecordColumnByMethod(params Vulcan.__Usual[] a) : base(a) {
		}
		public static FieldQueryParts CreateDynDataQueryParts(Vulcan.__Array aColumns) {
			FieldQueryParts retVal = null;
			string cSelect = "";;
			string cJoins = "";;
			DBRecordListColumn oColumn;
			AbstractDynamicDBRecordColumnByMethod oColumnDyn;
			retVal = new FieldQueryParts();
			var len = ALen(aColumns);
			for (var i=1;i<=len;i++) {
				oColumn = (DBRecordListColumn) __Usual.ToObject(aColumns.__GetElement(i - 1));
				if (oColumn is AbstractDynamicDBRecordColumnByMethod && oColumn.IsIncluded) {
					oColumnDyn = (AbstractDynamicDBRecordColumnByMethod) oColumn;
					// Each column gets its own select and join text, passed on at once; e.g. alias
					// spec12 with value column spec12.numeric_data gives ", spec12.numeric_data AS
					// spec12".
					cSelect = ", " + oColumnDyn.SelectDataAttribute + " AS " + oColumnDyn.GetDataAttribute;
					// Called with the result's JoinParams, so this join's placeholder values are
					// added while its join text is built.
					cJoins = "LEFT JOIN " + oColumnDyn.GetFromJoinClause(retVal.JoinParams);
					retVal.AddQueryPart(oColumnDyn.FieldCache, cSelect, oColumnDyn.GetDataAttribute,cJoins);
				}
			}
			return retVal;
		}
		public virtual string GetDataAttribute{
			get { return cGetDataAttribute;}}
		public virtual Domain.DynGui.FieldCache FieldCache{
			get { return oField;}}
		public virtual string SelectDataAttribute{
			get { return cSelectDataAttribute;}}
		public virtual string GetFromJoinClause(Vulcan.__Array aParams) {
			if (!Empty(aJoinParams)) {
				global::Library.Functions.AAppend(aParams,aJoinParams);
			}
			return cTableAndJoin;
		}
	}
}
