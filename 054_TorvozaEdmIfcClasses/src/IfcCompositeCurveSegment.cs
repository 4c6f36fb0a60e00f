/*
 * Loads one segment of a composite curve after the geometric item base loader. Transition is
 * parsed from text and SameSense is kept as a nullable bool. ParentCurve is held as an EdmUnknown
 * that wraps its key. UsingCurves is resolved through ObjectStore at load time.
 */
#pragma warning disable 1591
using System;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcCompositeCurveSegment : IfcGeometricRepresentationItem
	{
		/// <summary>
		/// Holds only the raw key. The IfcCurve type is applied only when ParentCurve is read,
		/// through ObjectStore.Get&lt;IfcCurve&gt;.
		/// </summary>
		private EdmUnknown refParentCurve;
		public IfcCurve ParentCurve
		{
			get
			{
				if (this.refParentCurve == null) return null;
				return ObjectStore.Get<IfcCurve>(this.refParentCurve);
			}
		}
		private EdmAggregate<IfcCompositeCurve> invAggUsingCurves;
		public EdmAggregate<IfcCompositeCurve> UsingCurves
		{
			get
			{
				if (this.invAggUsingCurves == null) return null;
				return ObjectStore.Get<EdmAggregate<IfcCompositeCurve>>(this.invAggUsingCurves);
			}
		}
		public IfcTransitionCode Transition { get; private set; }
		public System.Nullable<bool> SameSense { get; private set; }


		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var _Transition = row.Field<string>("Transition");
			if (!string.IsNullOrEmpty(_Transition))
				this.Transition = (IfcTransitionCode)Enum.Parse(typeof(IfcTransitionCode), _Transition);
			// DBNull gives null here, so SameSense can be true, false or null.
			this.SameSense = row.Field<System.Nullable<bool>>("SameSense");
			var refParentCurve_Key = row.Field<int?>("ParentCurve");
			if (refParentCurve_Key.HasValue)
				this.refParentCurve = new EdmUnknown(refParentCurve_Key.Value);
			var invAggUsingCurves_Key = row.Field<int?>("UsingCurves");
			if (invAggUsingCurves_Key.HasValue)
				this.invAggUsingCurves = ObjectStore.Get<EdmAggregate<IfcCompositeCurve>>(invAggUsingCurves_Key.Value);
		}
	}
}
