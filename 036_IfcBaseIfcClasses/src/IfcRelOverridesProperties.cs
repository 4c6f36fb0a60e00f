/*
 * Extends a property definition relationship with a collection of overriding properties. The
 * collection is held as the Aggregate object and loaded eagerly by id. Its column is read after
 * all the columns inherited from IfcRelDefinesByProperties and IfcRelDefines.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelOverridesProperties : IfcRelDefinesByProperties
    {

        /// <summary>
        /// Holds the aggregate itself. It is null until set or loaded.
        /// </summary>
        private Aggregate<IfcProperty> aggOverridingProperties;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public Aggregate<IfcProperty> OverridingProperties
        {
            get
            {
                // Returns default, a null reference, when no overriding collection exists.
                if(aggOverridingProperties == null)
                    return default(Aggregate<IfcProperty>);

                return ObjectStore.Get<Aggregate<IfcProperty>>(aggOverridingProperties);
            }
            set
            {
                // The store is written before the field changes.
                ObjectStore.SetAggregateAttribute<IfcProperty>(this, "OverridingProperties", value);
                aggOverridingProperties = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The chain of base loaders runs first, so the relating definition and related objects
            // are already loaded.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("OverridingProperties");
            if(instanceId.HasValue)
                aggOverridingProperties = ObjectStore.Get<Aggregate<IfcProperty>>((int)instanceId.Value);

        }

    }

}
