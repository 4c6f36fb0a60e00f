/*
 * Loads a railing's PredefinedType by parsing the column text as an IfcRailingTypeEnum name.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRailing : IfcBuildingElement
	{
		public IfcRailingTypeEnum PredefinedType
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// A null or empty value skips Enum.Parse and keeps the default.
			string text = row.Field<string>("PredefinedType");
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcRailingTypeEnum)Enum.Parse(typeof(IfcRailingTypeEnum), text);
			}
		}
	}
}
