/*
 * Energy conversion device type that adds a PredefinedType enum, parsed by name after the base
 * columns load.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcMotorConnectionType : IfcEnergyConversionDeviceType
	{
		public IfcMotorConnectionTypeEnum PredefinedType { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			string stringPredefinedType = row.Field<string>("PredefinedType");
			// A null or empty cell keeps the enum default; an unknown name throws from Enum.Parse.
			if (!string.IsNullOrEmpty(stringPredefinedType)) this.PredefinedType = (IfcMotorConnectionTypeEnum) Enum.Parse(typeof(IfcMotorConnectionTypeEnum), stringPredefinedType);
		}
	}
}
