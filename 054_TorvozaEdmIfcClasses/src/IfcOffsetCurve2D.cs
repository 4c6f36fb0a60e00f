/*
 * Planar offset curve loaded as a decimal Distance, a nullable SelfIntersect flag and a basis
 * curve key. The key is wrapped in EdmUnknown at load. It is resolved as IfcCurve through
 * ObjectStore only when BasisCurve is read.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOffsetCurve2D : IfcCurve
	{
		public IfcLengthMeasure Distance { get; private set; }
		public bool? SelfIntersect { get; private set; }
		private EdmUnknown refBasisCurve = null;
		public IfcCurve BasisCurve
		{
			get
			{
				if (refBasisCurve == null) return null;
				else return ObjectStore.Get<IfcCurve>(refBasisCurve);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.Distance = (IfcLengthMeasure)row.Field<decimal?>("Distance");
			this.SelfIntersect = row.Field<bool?>("SelfIntersect");
			int? keyBasisCurve = row.Field<int?>("BasisCurve");
			if (keyBasisCurve.HasValue) this.refBasisCurve = new EdmUnknown(keyBasisCurve.Value);
		}
	}
}
