/*
 * Offset curve loaded as a decimal Distance, a nullable SelfIntersect flag, a basis curve key and
 * a direction key, after the base curve columns. The basis curve key is only wrapped in EdmUnknown
 * at load and resolved as IfcCurve when BasisCurve is read.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOffsetCurve3D : IfcCurve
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
		private IfcDirection refRefDirection = null;
		public IfcDirection RefDirection
		{
			get
			{
				if (refRefDirection == null) return null;
				else return ObjectStore.Get<IfcDirection>(refRefDirection);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.Distance = (IfcLengthMeasure)row.Field<decimal?>("Distance");
			this.SelfIntersect = row.Field<bool?>("SelfIntersect");
			int? keyBasisCurve = row.Field<int?>("BasisCurve");
			if (keyBasisCurve.HasValue) this.refBasisCurve = new EdmUnknown(keyBasisCurve.Value);
			int? keyRefDirection = row.Field<int?>("RefDirection");
			// Unlike the basis curve, the direction is looked up in ObjectStore while loading; a
			// null key leaves RefDirection null.
			if (keyRefDirection.HasValue) this.refRefDirection = ObjectStore.Get<IfcDirection>(keyRefDirection.Value, false);
		}
	}
}
