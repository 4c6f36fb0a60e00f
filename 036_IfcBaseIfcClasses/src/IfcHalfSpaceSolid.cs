/*
 * Models a half-space solid usable as a boolean operand. Its agreement flag lives in the
 * Attributes table. Its base surface is held as an Unknown reference made from a numeric id, which
 * LoadValues fills from a DataRow or the setter fills from the id ObjectStore returns, and which
 * is resolved through ObjectStore on each read.
 */
using System.Data;


namespace Ifc.Base.IfcClasses
{
    public class IfcHalfSpaceSolid : IfcGeometricRepresentationItem, IfcBooleanOperand, ISelectClass, IInstance
    {
        private Unknown refBaseSurface;

        public bool? AgreementFlag
        {
            get
            {
                return (bool?)Attributes["AgreementFlag"];
            }
            set
            {
                this.SetAttribute<bool?>("AgreementFlag", value);
            }
        }

        public IfcSurface BaseSurface
        {
            get
            {
                if (refBaseSurface == null) 
                {
                    return null;
                } else return ObjectStore.Get<IfcSurface>(refBaseSurface);
            }
            set {
                long val = ObjectStore.SetInstanceAttribute<IfcSurface>(this, "BaseSurface", value);
                this.refBaseSurface = new Unknown((int)val);
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            long? _BaseSurface = row.Field<long?>("BaseSurface");
            if (_BaseSurface != null) {
                refBaseSurface = new Unknown((int)_BaseSurface);
            }

        }

    }


}
