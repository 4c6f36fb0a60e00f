/*
 * Maps one database row onto a steel material property record. LoadValues lets the base class read
 * its columns first, then copies six nullable decimal columns into measure properties. It also
 * keeps a handle to the relaxation aggregate named by an integer key. The Relaxations getter
 * passes that handle back to ObjectStore on each read.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcMechanicalSteelMaterialProperties : IfcMechanicalMaterialProperties
	{
		public IfcPressureMeasure YieldStress { get; private set; }
		public IfcPressureMeasure UltimateStress { get; private set; }
		public IfcPositiveRatioMeasure UltimateStrain { get; private set; }
		public IfcModulusOfElasticityMeasure HardeningModule { get; private set; }
		public IfcPressureMeasure ProportionalStress { get; private set; }
		public IfcPositiveRatioMeasure PlasticStrain { get; private set; }
		private EdmAggregate<IfcRelaxation> aggRelaxations = null;
		public EdmAggregate<IfcRelaxation> Relaxations
		{
			get
			{
				if (aggRelaxations == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcRelaxation>>(aggRelaxations);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.YieldStress = (IfcPressureMeasure)row.Field<decimal?>("YieldStress");
			this.UltimateStress = (IfcPressureMeasure)row.Field<decimal?>("UltimateStress");
			this.UltimateStrain = (IfcPositiveRatioMeasure)row.Field<decimal?>("UltimateStrain");
			this.HardeningModule = (IfcModulusOfElasticityMeasure)row.Field<decimal?>("HardeningModule");
			this.ProportionalStress = (IfcPressureMeasure)row.Field<decimal?>("ProportionalStress");
			this.PlasticStrain = (IfcPositiveRatioMeasure)row.Field<decimal?>("PlasticStrain");
			int? keyRelaxations = row.Field<int?>("Relaxations");
			// A null or DBNull key leaves aggRelaxations null, so Relaxations then returns null
			// rather than an aggregate, and ObjectStore is not called for it during load.
			if (keyRelaxations.HasValue) this.aggRelaxations = ObjectStore.Get<EdmAggregate<IfcRelaxation>>(keyRelaxations.Value, false);
		}
	}
}
