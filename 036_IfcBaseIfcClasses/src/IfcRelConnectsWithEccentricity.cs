/*
 * Extends the structural member relationship with one more reference, ConnectionConstraint. It is
 * kept as an Unknown id handle, as the inherited references are, and its column is read after
 * those of the base class.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelConnectsWithEccentricity : IfcRelConnectsStructuralMember
    {

        private Unknown refConnectionConstraint;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcConnectionGeometry ConnectionConstraint
        {
            get
            {
                // Returns null until the setter or LoadValues has assigned a handle. After that,
                // every read is delegated to ObjectStore.
                if(refConnectionConstraint == null)
                    return null;

                return ObjectStore.Get<IfcConnectionGeometry>(refConnectionConstraint);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcConnectionGeometry>(this, "ConnectionConstraint", value);
                refConnectionConstraint = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Inherited references load first, then ConnectionConstraint. A null column leaves the
            // handle unchanged.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("ConnectionConstraint");
            if(instanceId.HasValue)
                refConnectionConstraint = new Unknown((int)instanceId.Value);

        }

    }

}
