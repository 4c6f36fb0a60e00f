/*
 * Reads a railing type's PredefinedType into the same IfcRailingTypeEnum that IfcRailing uses.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRailingType : IfcBuildingElementType
	{
		public IfcRailingTypeEnum PredefinedType
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Empty text leaves the default. An unrecognised name throws from Enum.Parse.
			string text = row.Field<string>("PredefinedType");
			if (!string.IsNullOrEmpty(text))
			{
				this.PredefinedType = (IfcRailingTypeEnum)Enum.Parse(typeof(IfcRailingTypeEnum), text);
			}
		}
	}
}
