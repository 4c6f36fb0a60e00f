using System;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype Both: IfcOrientation\IfcVectorOrDirection
	/// </summary>
	public class IfcDirection : IfcGeometricRepresentationItem, IfcOrientationSelect, IfcVectorOrDirection
	{
		/// <summary>
		/// The ratios are not normalised here; the aggregate holds whatever doubles were stored,
		/// and entries may be null.
		/// </summary>
		private Aggregate<double?> aggDirectionRatios = null;
		/// <summary>
		/// Instance attribute: DirectionRatios
		/// Ratios of the direction vectors measured along the X, Y and Z axes.  The direction of the vector is suppose to be the mathematical sense (differences of the ratios delivers the component, Vxy = { Vx = Rx2 - Rx1, Vy = Ry2 - Ry1 }.<br />
		/// </summary>
		public Aggregate<double?> DirectionRatios
		{
			get
			{
				if (aggDirectionRatios == null) return null; else
				return ObjectStore.Get<Aggregate<double?>>(aggDirectionRatios);
			}
			set
			{
				ObjectStore.SetAggregateAttribute<double?>(this,"DirectionRatios",value);
				aggDirectionRatios = value;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// The id is read as Int64 and then narrowed to int before lookup, so ids past the int
			// range would not survive.
			Int64? DirectionRatiosValue = row.Field<Int64?>("DirectionRatios");
			if (DirectionRatiosValue != null)
				aggDirectionRatios = ObjectStore.Get<Aggregate<double?>>((long)(int)DirectionRatiosValue,false,null);
		}
	}
}
