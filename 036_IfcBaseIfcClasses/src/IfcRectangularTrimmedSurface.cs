using System;
using System.Linq;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>A rectangular trimmed surface is bounded by B-spline or trimmed parameter parametric curves.</para>
    /// 
    /// </summary>
    public class IfcRectangularTrimmedSurface : IfcBoundedSurface 
    {
        /// <summary>
        /// Holds only an integer id for the basis surface; the instance is resolved through the
        /// object store on each read.
        /// </summary>
        private Unknown refBasisSurface;
        /// <summary>
        /// <para>Start value of the U1 curve bound in the parameter space.</para>
        /// 
        /// </summary>
        public IfcParameterValue U1
        {
            get
            {
                // Bounds are stored independently; nothing here keeps U1 and U2 consistent with
                // Usense.
                return (IfcParameterValue)(System.Nullable<double>)Attributes["U1"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("U1", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>Start value of the V1 curve bound in the parameter space.</para>
        /// 
        /// </summary>
        public IfcParameterValue V1
        {
            get
            {
                return (IfcParameterValue)(System.Nullable<double>)Attributes["V1"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("V1", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para>End value of the U2 curve bound in the parameter space.</para>
        /// 
        /// </summary>
        public IfcParameterValue U2
        {
            get
            {
                return (IfcParameterValue)(System.Nullable<double>)Attributes["U2"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("U2", (System.Nullable<double>)value);
            }
        }

        /// <summary>
        /// <para> End value of the V2 curve bound in the parameter space.</para>
        /// 
        /// </summary>
        public IfcParameterValue V2
        {
            get
            {
                // All four bounds unbox as nullable doubles and throw if another numeric type is
                // stored.
                return (IfcParameterValue)(System.Nullable<double>)Attributes["V2"];
            }
            set
            {
                SetAttribute<System.Nullable<double>>("V2", (System.Nullable<double>)value);
            }
        }
        /// <summary>
        /// <para>Sense agreement of the original U-parameter range. If TRUE, then (U2-U1) is positive. If FALSE, then (U1-U2) is positive.</para>
        /// 
        /// </summary>
        public System.Nullable<bool> Usense
        {
            get
            {
                // Unboxes as a nullable bool; a stored non-bool value throws.
                return (System.Nullable<bool>)Attributes["Usense"];
            }
            set
            {
                // Not cross-checked against U1 and U2; with Usense true, U2 - U1 is expected to be
                // positive, as described in the summary.
                SetAttribute<System.Nullable<bool>>("Usense", (System.Nullable<bool>)value);
            }
        }

        /// <summary>
        /// <para>Sense agreement of the original V-parameter range. If TRUE, then (V2-V1) is positive. If FALSE, then (V1-V2) is positive.</para>
        /// 
        /// </summary>
        public System.Nullable<bool> Vsense
        {
            get
            {
                return (System.Nullable<bool>)Attributes["Vsense"];
            }
            set
            {
                SetAttribute<System.Nullable<bool>>("Vsense", (System.Nullable<bool>)value);
            }
        }

        /// <summary>
        /// <para>A reference to the basis surface from which the trimmed surface is created.</para>
        /// 
        /// </summary>
        public IfcSurface BasisSurface
        {
            get
            {
                // A null id reference means no basis surface, and the getter returns null.
                if (refBasisSurface == null)
                {
                    return null;
                }
                else
                    return ObjectStore.Get<IfcSurface>(refBasisSurface);
            }
            set
            {
                // The store returns a long id, and it is narrowed to int for the cached reference.
                long i = ObjectStore.SetInstanceAttribute<IfcSurface>(this, "BasisSurface", value);
                // The cache is replaced only after the store call returns, so a failing set keeps
                // the old reference.
                refBasisSurface = new Unknown((int)i);
            }
        }

        protected override void LoadValues(DataRow row)
        {
            // Base bounded-surface data loads first.
            base.LoadValues(row);

            System.Nullable<long>  t = row.Field<System.Nullable<long>>("BasisSurface");
            if (t.HasValue)
            {
                // The stored id is narrowed from long to int before wrapping.
                refBasisSurface = new Unknown((int)t);
            }
        }
    }
}
