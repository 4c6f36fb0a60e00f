/*
 * Constraint that, after the base columns, loads a Benchmark enum parsed by name and a ValueSource
 * label read as text.
 */
using System;
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcMetric : IfcConstraint
	{
		public IfcBenchmarkEnum Benchmark { get; private set; }
		public IfcLabel ValueSource { get; private set; }
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			string stringBenchmark = row.Field<string>("Benchmark");
			// Null or empty text keeps Benchmark at its default; unrecognised text throws from
			// Enum.Parse.
			if (!string.IsNullOrEmpty(stringBenchmark)) this.Benchmark = (IfcBenchmarkEnum) Enum.Parse(typeof(IfcBenchmarkEnum), stringBenchmark);
			this.ValueSource = (IfcLabel)row.Field<string>("ValueSource");
		}
	}
}
