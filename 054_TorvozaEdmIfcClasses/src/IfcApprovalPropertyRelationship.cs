using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcApprovalPropertyRelationship, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcApprovalPropertyRelationship : EdmInstance
    {
        /// <summary>
        /// Both attributes are fetched from ObjectStore at load time and resolved again on each
        /// read.
        /// </summary>
        private EdmAggregate<IfcProperty> aggApprovedProperties;
        private IfcApproval refApproval;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApprovalPropertyRelationship attribute ApprovedProperties, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcProperty> ApprovedProperties
        {
            get
            {
                if (aggApprovedProperties != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcProperty>>(aggApprovedProperties);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcApprovalPropertyRelationship attribute Approval, semantical definition see IFC documentation.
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
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {

            //✢AttributeInitialization

            //Attribute ApprovedProperties
            {
                // A null column leaves ApprovedProperties null, not an empty aggregate.
                int? t = row.Field<int?>("ApprovedProperties");
                if (t != null)
                    //non base type
                    aggApprovedProperties = ObjectStore.Get<EdmAggregate<IfcProperty>>((int)t, false);
            }

            //Attribute Approval
            {
                // Approval is optional here. A null column means the getter returns null.
                int? t = row.Field<int?>("Approval");
                if (t != null)
                    //non base type
                    refApproval = ObjectStore.Get<IfcApproval>((int)t, false);
            }
        }
    }
}
