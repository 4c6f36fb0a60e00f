/*
 * Exposes a representation sub-context's attributes on top of the base context. Scale, view and
 * user-defined view are read and written through the shared Attributes table. The parent context
 * is held as an Unknown reference built from a numeric id. LoadValues fills that reference from a
 * DataRow column after the base class loads its own values, and the ParentContext getter resolves
 * it through ObjectStore on each read.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcGeometricRepresentationSubContext : IfcGeometricRepresentationContext
    {
        private Unknown refParentContext;

        public IfcPositiveRatioMeasure TargetScale
        {
            get
            {
                // The (double?) cast unboxes, so a value of another boxed numeric type such as int
                // throws InvalidCastException before the measure conversion runs.
                return (IfcPositiveRatioMeasure)(double?)Attributes["TargetScale"];
            }
            set
            {
                this.SetAttribute<double?>("TargetScale", value);
            }
        }

        public IfcGeometricProjectionEnum TargetView
        {
            get
            {
                object val = Attributes["TargetView"];
                // A string is accepted only when it exactly names a member, because Enum.IsDefined
                // compares names case-sensitively. A lowercase spelling, an empty string, null or
                // a boxed integer falls through the later branches and ends at GRAPH_VIEW.
                if ((val is string) && !string.IsNullOrEmpty((string)val) && (System.Enum.IsDefined(typeof(IfcGeometricProjectionEnum), val)))
                {
                    return ((IfcGeometricProjectionEnum)System.Enum.Parse(typeof(IfcGeometricProjectionEnum), (string)val));
                } 
                else if (val is IfcGeometricProjectionEnum)
                {
                    return ((IfcGeometricProjectionEnum)val);
                } else return IfcGeometricProjectionEnum.GRAPH_VIEW;
            }
            set
            {
                this.SetAttribute<IfcGeometricProjectionEnum>("TargetView", value);
            }
        }

        public IfcLabel UserDefinedTargetView
        {
            get
            {
                return (IfcLabel)(string)Attributes["UserDefinedTargetView"];
            }
            set
            {
                this.SetAttribute<string>("UserDefinedTargetView", value);
            }
        }

        public IfcGeometricRepresentationContext ParentContext
        {
            get
            {
                if (refParentContext == null) 
                {
                    return null;
                } else return ObjectStore.Get<IfcGeometricRepresentationContext>(refParentContext);
            }
            set {
                // The store hands back a long id for the assigned context, and only that id,
                // narrowed to int, is kept locally.
                long val = ObjectStore.SetInstanceAttribute<IfcGeometricRepresentationContext>(this, "ParentContext", value);
                this.refParentContext = new Unknown((int)val);
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? _ParentContext = row.Field<long?>("ParentContext");
            if (_ParentContext != null) {
                refParentContext = new Unknown((int)_ParentContext);
            }

        }

    }


}
