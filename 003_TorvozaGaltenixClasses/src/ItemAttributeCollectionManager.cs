/*
 * Base for managers that load items together with extra, optionally shown columns.
 * _BuildQueryParts gathers the join fragments, parameters and select suffix of each visible extra
 * column into one QueryPartsResult for a subclass to splice into its query. After the query runs,
 * _FillExtraDataForRow reads those columns back from the current row by alias.
 */
namespace Torvoza.Galtenix.Classes
{
	using SQLQuery = Vo.Library.SQLQuery;
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::System.Runtime.InteropServices;
	using global::Vulcan;
	using global::VulcanRTFuncs;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class ItemAttributeCollectionManager
	{

		protected __Array aColumns;
		protected __Array aExtraCols;
		protected __Array aExtraColData;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		protected virtual QueryPartsResult _BuildQueryParts(params __Usual[] aDummy)
		{
			QueryPartsResult oQuery;
			string cSelect = "", cLeftJoin, cFrom = "";
			__Array aParams, aLeftParams;
			uint dwCols, i;
			DBRecordListColumnExtra oExtraCol;

			dwCols = Functions.ALen(aColumns);

			cSelect = "";

			cFrom = "";

			oQuery = new QueryPartsResult(0, (Project)null);


			// Indices are 1-based and converted to 0-based for __GetElement; entries that are not
			// extra columns, and hidden extra columns, add nothing to the query.
			for (i = 1; i <= dwCols; i++)
			{

				if (Functions.IsInstanceOfUsual(aColumns.__GetElement((int)i - 1), "DBRECORDLISTCOLUMNEXTRA"))
				{
					oExtraCol = (DBRecordListColumnExtra)__Usual.ToObject(aColumns.__GetElement((int)i - 1));

					if (!oExtraCol.ShowCol)
					{
						continue;
					}

					aLeftParams = new __Array(new __Usual[0]);
					cLeftJoin = oExtraCol.GetFromLeftJoinClause(aLeftParams);

					oQuery.AddLeftFromPart(cLeftJoin, aLeftParams);

					aParams = new __Array(new __Usual[0]);
					cFrom = oExtraCol.GetFromJoinClause(aParams);

					oQuery.AddFromPart(cFrom, aParams);

					// Each piece starts with a comma so the result can follow a fixed column list,
					// e.g. two columns give ", a.x AS ax, b.y AS bval".
					cSelect += ", " + oExtraCol.cSelectDataAttribute + " AS " + oExtraCol.cGetDataAttribute;

				}

			}

			oQuery.SelectPart = cSelect;

			return oQuery;
		}

		public virtual __Array _FillExtraDataForRow(SQLQuery oQuery)
		{

			uint i, dwCols;
			__Array aData;
			DBRecordListColumnExtra oCol;

			dwCols = Functions.ALen(aExtraCols);

			aData = new __Array(new __Usual[0]);

			for (i = 1; i <= dwCols; i++)
			{

				oCol = (DBRecordListColumnExtra)__Usual.ToObject(aExtraCols.__GetElement((int)i - 1));

				if (!oCol.ShowCol)
				{
					continue;
				}

				// One value per visible column in aExtraCols, in array order, read by the alias
				// used after AS in the select suffix.
				Functions.AAdd(aData, ((Torvoza.Galtenix.Library.CSQLQuery)oQuery).FieldGetByName(oCol.cGetDataAttribute));


			}

			return aData;
		}
	}
}
