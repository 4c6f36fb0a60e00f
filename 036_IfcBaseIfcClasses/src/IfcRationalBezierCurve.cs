using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>A B-spline curve supporting the rational (inhomogenious) parameter representation.</para>
    /// 
    /// </summary>
    public class IfcRationalBezierCurve : IfcBezierCurve 
    {
        /// <summary>
        /// Handle to the weight list; nothing here checks that its count matches the control
        /// points.
        /// </summary>
        private Aggregate<System.Nullable<double>> aggWeightsData;
        /// <summary>
        /// <para> The control point weights. The list of weights shall have the same number of entries as there are control points defined within the B-spline definition.</para>
        /// 
        /// </summary>
        public Aggregate<System.Nullable<double>> WeightsData
        {
            get
            {
                // Returns null when no weights were loaded or set.
                if (aggWeightsData == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<System.Nullable<double>>>(aggWeightsData);
            }
            set
            {
                // The store write happens before the local handle is cached.
                ObjectStore.SetAggregateAttribute<System.Nullable<double>>(this, "WeightsData", value);
                aggWeightsData = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // Base curve data loads before the weights handle.
            base.LoadValues(row);

            System.Nullable<long>  t = row.Field<System.Nullable<long>>("WeightsData");
            if (t.HasValue)
            {
                // The weight aggregate id is narrowed to Int32 before lookup.
                aggWeightsData = ObjectStore.Get<Aggregate<System.Nullable<double>>>((long)(Int32)t, false);
            }
        }
    }
}
