/*
 * Describes a list column whose value comes from a joined table. It exposes its field cache, the
 * select expression and the alias read back from each row, and it hands its join fragment to a
 * query builder together with its own join parameters.
 */
namespace Torvoza.Galtenix.Classes
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::System.Runtime.InteropServices;
	using global::Vulcan;
	using global::VulcanRTFuncs;
	using global::Domain.DynGui;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class DynamicDBRecordColumn2 : DBRecordListColumn
	{

		private FieldCache oField;
		private string cAttributeID;
		private string cGetDataAttribute;
		private string cSelectDataAttribute;
		private string cTablePrefix;
		private string cTableAndJoin;
		private __Array aJoinParams;

		public virtual string SelectDataAttribute
		{
			get
			{
				return cSelectDataAttribute;
			}
		}
		public virtual FieldCache FieldCache
		{
			get
			{
				return oField;
			}
		}
		public virtual string GetDataAttribute
		{
			get
			{
				return cGetDataAttribute;
			}
		}

		public virtual string GetFromJoinClause(__Array aParams)
		{

			// Only a non-empty parameter array is appended, so a column without join placeholders
			// leaves the caller's array unchanged.
			if (!Functions.Empty((__Usual)aJoinParams))
			{
				global::Library.Functions.AAppend(aParams, aJoinParams);
			}

			return cTableAndJoin;
		}
	}
}
