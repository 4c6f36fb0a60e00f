/*
 * Constraint that loads an objective qualifier enum, a free label and two metric references after
 * the base constraint columns. The qualifier is parsed by name only when text is present, and each
 * metric key is looked up through ObjectStore during load. The BenchmarkValues and ResultValues
 * getters hand the stored metric back to ObjectStore on every read. Both give null for a null key.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcObjective : IfcConstraint
	{
		public IfcObjectiveEnum ObjectiveQualifier { get; private set; }
		public IfcLabel UserDefinedQualifier { get; private set; }
		private IfcMetric refBenchmarkValues = null;
		public IfcMetric BenchmarkValues
		{
			get
			{
				if (refBenchmarkValues == null) return null;
				else return ObjectStore.Get<IfcMetric>(refBenchmarkValues);
			}
		}
		private IfcMetric refResultValues = null;
		public IfcMetric ResultValues
		{
			get
			{
				if (refResultValues == null) return null;
				else return ObjectStore.Get<IfcMetric>(refResultValues);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			string stringObjectiveQualifier = row.Field<string>("ObjectiveQualifier");
			// Unknown qualifier text makes Enum.Parse throw; blank text keeps the enum default.
			if (!string.IsNullOrEmpty(stringObjectiveQualifier)) this.ObjectiveQualifier = (IfcObjectiveEnum) Enum.Parse(typeof(IfcObjectiveEnum), stringObjectiveQualifier);
			this.UserDefinedQualifier = (IfcLabel)row.Field<string>("UserDefinedQualifier");
			int? keyBenchmarkValues = row.Field<int?>("BenchmarkValues");
			if (keyBenchmarkValues.HasValue) this.refBenchmarkValues = ObjectStore.Get<IfcMetric>(keyBenchmarkValues.Value, false);
			int? keyResultValues = row.Field<int?>("ResultValues");
			if (keyResultValues.HasValue) this.refResultValues = ObjectStore.Get<IfcMetric>(keyResultValues.Value, false);
		}
	}
}
