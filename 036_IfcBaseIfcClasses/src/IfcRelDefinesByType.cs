/*
 * Adds the relating type object to the inherited collection of related objects. It stores the type
 * as an Unknown id handle, which is set through ObjectStore and read back with ObjectStore.Get.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelDefinesByType : IfcRelDefines
    {

        /// <summary>
        /// A wrapped id. It stays null until a set or a non-null RelatingType column.
        /// </summary>
        private Unknown refRelatingType;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcTypeObject RelatingType
        {
            get
            {
                if(refRelatingType == null)
                    return null;

                return ObjectStore.Get<IfcTypeObject>(refRelatingType);
            }
            set
            {
                // The id returned by the store is narrowed to int and wrapped. The previous handle
                // is replaced.
                long id = ObjectStore.SetInstanceAttribute<IfcTypeObject>(this, "RelatingType", value);
                refRelatingType = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingType");
            // Only the id is kept here. The type object is fetched later, by the getter.
            if(instanceId.HasValue)
                refRelatingType = new Unknown((int)instanceId.Value);

        }

    }

}
