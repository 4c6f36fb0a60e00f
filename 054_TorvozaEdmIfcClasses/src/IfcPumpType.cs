/*
 * Sets a pump type's PredefinedType by parsing the column text as an IfcPumpTypeEnum name.
 * Enum.Parse is case-sensitive here and throws on an unknown name.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcPumpType : IfcFlowMovingDeviceType
	{
		public IfcPumpTypeEnum PredefinedType
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			string text = row.Field<string>("PredefinedType");
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcPumpTypeEnum)Enum.Parse(typeof(IfcPumpTypeEnum), text);
			}
		}
	}
}
