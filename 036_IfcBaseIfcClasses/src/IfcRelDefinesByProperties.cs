/*
 * Adds the relating property set definition to the inherited collection of related objects. The
 * definition is kept as an Unknown id handle, and its column is read after the base class's
 * RelatedObjects column.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelDefinesByProperties : IfcRelDefines
    {

        /// <summary>
        /// Wraps the definition's instance id and is resolved through ObjectStore on each read.
        /// </summary>
        private Unknown refRelatingPropertyDefinition;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcPropertySetDefinition RelatingPropertyDefinition
        {
            get
            {
                // Returns null only before the first set or load.
                if(refRelatingPropertyDefinition == null)
                    return null;

                return ObjectStore.Get<IfcPropertySetDefinition>(refRelatingPropertyDefinition);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcPropertySetDefinition>(this, "RelatingPropertyDefinition", value);
                refRelatingPropertyDefinition = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The base loader reads RelatedObjects first, so the whole inherited state is present
            // before this column is read.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingPropertyDefinition");
            if(instanceId.HasValue)
                refRelatingPropertyDefinition = new Unknown((int)instanceId.Value);

        }

    }

}
