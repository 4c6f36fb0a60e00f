/*
 * Reads a ramp flight type's PredefinedType as an IfcRampFlightTypeEnum name from its column.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRampFlightType : IfcBuildingElementType
	{
		public IfcRampFlightTypeEnum PredefinedType
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			string text = row.Field<string>("PredefinedType");
			// A null or empty column leaves the default. An unknown name throws ArgumentException.
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcRampFlightTypeEnum)Enum.Parse(typeof(IfcRampFlightTypeEnum), text);
			}
		}
	}
}
