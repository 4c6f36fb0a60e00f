/*
 * Loads a condenser type: the base loader runs first, then the PredefinedType text is parsed into
 * IfcCondenserTypeEnum.
 */
#pragma warning disable 1591
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcCondenserType : IfcEnergyConversionDeviceType
	{
		public IfcCondenserTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var _value = row.Field<string>("PredefinedType");
			// Null or empty text keeps the default enum value, while text that names no member
			// makes Enum.Parse throw.
			if (!string.IsNullOrEmpty(_value))
				this.PredefinedType = (IfcCondenserTypeEnum)Enum.Parse(typeof(IfcCondenserTypeEnum), _value);
		}
	}
}
