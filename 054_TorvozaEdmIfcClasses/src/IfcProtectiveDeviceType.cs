/*
 * Reads a protective device type's PredefinedType by enum name from a DataRow, after the inherited
 * columns.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProtectiveDeviceType : IfcFlowControllerType
	{
		public IfcProtectiveDeviceTypeEnum PredefinedType
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			string text = row.Field<string>("PredefinedType");
			// An empty column keeps the default enum value.
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcProtectiveDeviceTypeEnum)Enum.Parse(typeof(IfcProtectiveDeviceTypeEnum), text);
			}
		}
	}
}
