/*
 * Member type whose loading adds a PredefinedType enum, parsed by name after the base columns.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcMemberType : IfcBuildingElementType
	{
		public IfcMemberTypeEnum PredefinedType { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			string stringPredefinedType = row.Field<string>("PredefinedType");
			// A null or empty cell leaves PredefinedType at the enum default; an unknown name
			// makes Enum.Parse throw.
			if (!string.IsNullOrEmpty(stringPredefinedType)) this.PredefinedType = (IfcMemberTypeEnum) Enum.Parse(typeof(IfcMemberTypeEnum), stringPredefinedType);
		}
	}
}
