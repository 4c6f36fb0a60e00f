using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcApprovalActorRelationship, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcApprovalActorRelationship : EdmInstance
    {
        /// <summary>
        /// Both references are fetched as typed objects when the row loads.
        /// </summary>
        private IfcApproval refApproval;
        private IfcActorRole refRole;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApprovalActorRelationship attribute Approval, semantical definition see IFC documentation.
        /// </summary>
        public IfcApproval Approval
        {
            get
            {
                if (refApproval != null)
                {
                    return ObjectStore.Get<IfcApproval>(refApproval);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApprovalActorRelationship attribute Role, semantical definition see IFC documentation.
        /// </summary>
        public IfcActorRole Role
        {
            get
            {
                if (refRole != null)
                {
                    return ObjectStore.Get<IfcActorRole>(refRole);
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {

            //✢AttributeInitialization

            //Attribute Approval
            {
                // A null Approval column leaves Approval null. The int cast runs only when a value
                // is present.
                int? t = row.Field<int?>("Approval");
                if (t != null)
                    //non base type
                    refApproval = ObjectStore.Get<IfcApproval>((int)t, false);
            }

            //Attribute Role
            {
                // Role is fetched the same way and is null when its column is null.
                int? t = row.Field<int?>("Role");
                if (t != null)
                    //non base type
                    refRole = ObjectStore.Get<IfcActorRole>((int)t, false);
            }
        }
    }
}
