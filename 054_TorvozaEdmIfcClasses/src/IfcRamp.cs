/*
 * Parses the ShapeType column as an IfcRampTypeEnum name after the base building element columns.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRamp : IfcBuildingElement
	{
		public IfcRampTypeEnum ShapeType
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Without text, ShapeType keeps its default enum value.
			string text = row.Field<string>("ShapeType");
			if (!string.IsNullOrEmpty(text))
			{
				this.ShapeType = (IfcRampTypeEnum)Enum.Parse(typeof(IfcRampTypeEnum), text);
			}
		}
	}
}
