/*
 * Reads the properties of a set of reinforcement bars from one DataRow. Cross-section area,
 * effective depth, diameter and count arrive as nullable decimals and are converted to measure
 * types. The steel grade is read as a label, and the bar surface as an enum name.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcReinforcementBarProperties : EdmInstance
	{
		public IfcAreaMeasure TotalCrossSectionArea
		{
			get;
			private set;
		}

		public IfcLabel SteelGrade
		{
			get;
			private set;
		}

		public IfcReinforcingBarSurfaceEnum BarSurface
		{
			get;
			private set;
		}

		public IfcLengthMeasure EffectiveDepth
		{
			get;
			private set;
		}

		public IfcPositiveLengthMeasure NominalBarDiameter
		{
			get;
			private set;
		}

		public IfcCountMeasure BarCount
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			this.TotalCrossSectionArea = (IfcAreaMeasure)row.Field<decimal?>("TotalCrossSectionArea");
			this.SteelGrade = (IfcLabel)row.Field<string>("SteelGrade");
			string text = row.Field<string>("BarSurface");
			// A null or empty surface name leaves BarSurface at its default. An unknown name
			// throws from Enum.Parse before the remaining columns are read.
			if (!string.IsNullOrEmpty(text))
			{
				this.BarSurface = (IfcReinforcingBarSurfaceEnum)Enum.Parse(typeof(IfcReinforcingBarSurfaceEnum), text);
			}
			this.EffectiveDepth = (IfcLengthMeasure)row.Field<decimal?>("EffectiveDepth");
			this.NominalBarDiameter = (IfcPositiveLengthMeasure)row.Field<decimal?>("NominalBarDiameter");
			this.BarCount = (IfcCountMeasure)row.Field<decimal?>("BarCount");
		}
	}
}
