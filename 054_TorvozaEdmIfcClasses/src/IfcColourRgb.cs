/*
 * Loads an RGB colour: the base call sets Name, then the Red, Green and Blue columns are read as
 * nullable decimals and cast to IfcNormalisedRatioMeasure.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcColourRgb : IfcColourSpecification, IfcColourOrFactor
	{
		public IfcNormalisedRatioMeasure Red { get; private set; }
		public IfcNormalisedRatioMeasure Green { get; private set; }
		public IfcNormalisedRatioMeasure Blue { get; private set; }


		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// A DBNull component reaches the cast as a null decimal?.
			this.Red = (IfcNormalisedRatioMeasure)row.Field<decimal?>("Red");
			this.Green = (IfcNormalisedRatioMeasure)row.Field<decimal?>("Green");
			this.Blue = (IfcNormalisedRatioMeasure)row.Field<decimal?>("Blue");
		}
	}
}
