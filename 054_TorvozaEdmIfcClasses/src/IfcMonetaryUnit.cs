/*
 * Unit whose only loaded value is Currency, parsed by name from the row with no base class step.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;


namespace Torvoza.Edm.IfcClasses
{
	public class IfcMonetaryUnit : EdmInstance, IfcUnit
	{
		public IfcCurrencyEnum Currency { get; private set; }

		protected override void LoadValues(System.Data.DataRow row)
		{
			string stringCurrency = row.Field<string>("Currency");
			// Blank text leaves Currency at the enum default.
			if (!string.IsNullOrEmpty(stringCurrency)) this.Currency = (IfcCurrencyEnum)Enum.Parse(typeof(IfcCurrencyEnum), stringCurrency);
		}
	}
}
