/*
 * Copies nine nullable decimal columns, one per transmittance, emissivity and reflectance value,
 * into ratio measure properties after the base material columns load. Each column is read under
 * the same name as its property, so renaming one side alone makes row.Field throw for the missing
 * column.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOpticalMaterialProperties : IfcMaterialProperties
	{
		/// <summary>
		/// Front and back values are kept apart for infrared emissivity and for both reflectances,
		/// while the three transmittances have a single value each.
		/// </summary>
		public IfcPositiveRatioMeasure VisibleTransmittance { get; private set; }
		public IfcPositiveRatioMeasure SolarTransmittance { get; private set; }
		public IfcPositiveRatioMeasure ThermalIrTransmittance { get; private set; }
		public IfcPositiveRatioMeasure ThermalIrEmissivityBack { get; private set; }
		public IfcPositiveRatioMeasure ThermalIrEmissivityFront { get; private set; }
		public IfcPositiveRatioMeasure VisibleReflectanceBack { get; private set; }
		public IfcPositiveRatioMeasure VisibleReflectanceFront { get; private set; }
		public IfcPositiveRatioMeasure SolarReflectanceFront { get; private set; }
		public IfcPositiveRatioMeasure SolarReflectanceBack { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			// Each cast goes through the measure type's conversion from decimal?, so a DBNull cell
			// reaches that conversion as null.
			this.VisibleTransmittance = (IfcPositiveRatioMeasure)row.Field<decimal?>("VisibleTransmittance");
			this.SolarTransmittance = (IfcPositiveRatioMeasure)row.Field<decimal?>("SolarTransmittance");
			this.ThermalIrTransmittance = (IfcPositiveRatioMeasure)row.Field<decimal?>("ThermalIrTransmittance");
			this.ThermalIrEmissivityBack = (IfcPositiveRatioMeasure)row.Field<decimal?>("ThermalIrEmissivityBack");
			this.ThermalIrEmissivityFront = (IfcPositiveRatioMeasure)row.Field<decimal?>("ThermalIrEmissivityFront");
			this.VisibleReflectanceBack = (IfcPositiveRatioMeasure)row.Field<decimal?>("VisibleReflectanceBack");
			this.VisibleReflectanceFront = (IfcPositiveRatioMeasure)row.Field<decimal?>("VisibleReflectanceFront");
			this.SolarReflectanceFront = (IfcPositiveRatioMeasure)row.Field<decimal?>("SolarReflectanceFront");
			this.SolarReflectanceBack = (IfcPositiveRatioMeasure)row.Field<decimal?>("SolarReflectanceBack");
		}
	}
}
