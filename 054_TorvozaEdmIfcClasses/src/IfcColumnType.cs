/*
 * Loads a column type: the base loader runs first, then the PredefinedType text is parsed into
 * IfcColumnTypeEnum.
 */
#pragma warning disable 1591
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcColumnType : IfcBuildingElementType
	{
		public IfcColumnTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var _value = row.Field<string>("PredefinedType");
			// Empty or DBNull text keeps the enum's default, while unknown text makes Enum.Parse
			// throw ArgumentException.
			if (!string.IsNullOrEmpty(_value))
				this.PredefinedType = (IfcColumnTypeEnum)Enum.Parse(typeof(IfcColumnTypeEnum), _value);
		}
	}
}
