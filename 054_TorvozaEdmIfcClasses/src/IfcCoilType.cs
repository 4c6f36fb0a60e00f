/*
 * Loads a coil type: the base loader runs first, then the PredefinedType text column is parsed
 * into IfcCoilTypeEnum.
 */
#pragma warning disable 1591
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcCoilType : IfcEnergyConversionDeviceType
	{
		public IfcCoilTypeEnum PredefinedType { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var _value = row.Field<string>("PredefinedType");
			// Null or empty text keeps the enum's default value, and text that names no member
			// makes Enum.Parse throw.
			if (!string.IsNullOrEmpty(_value))
				this.PredefinedType = (IfcCoilTypeEnum)Enum.Parse(typeof(IfcCoilTypeEnum), _value);
		}
	}
}
