/*
 * Abstract base holding identity and naming strings plus an owner history reference, with a helper
 * that asks ObjectStore for every property of the instance. Strings are read from and written to
 * Attributes by key. The owner history is cached as an object and resolved through the store on
 * read.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    using System.Collections.Generic;
    
    public abstract class IfcRoot : Ifc.Base.Instance  {
        /// <summary>
        /// Assigned by the OwnerHistory setter or by LoadValues; the getter passes it back to
        /// ObjectStore instead of returning it directly.
        /// </summary>
        private IfcOwnerHistory refOwnerHistory;
        public IfcGloballyUniqueId GlobalId {
            get{
                // The stored value must be a string or null for this cast to succeed.
                return (IfcGloballyUniqueId)(string)Attributes["GlobalId"];
            }
            set{
                SetAttribute("GlobalId", (string)value);
            }
        }
        public IfcLabel Name {
            get{
                return (IfcLabel)(string)Attributes["Name"];
            }
            set{
                SetAttribute("Name", (string)value);
            }
        }
        public IfcText Description {
            get{
                return (IfcText)(string)Attributes["Description"];
            }
            set{
                SetAttribute("Description", (string)value);
            }
        }
        public IfcOwnerHistory OwnerHistory {
            get{
                if (refOwnerHistory == null) {
                    return null;
                }
                return ObjectStore.Get<IfcOwnerHistory>((IInstance)refOwnerHistory);
            }
            set {
                ObjectStore.SetInstanceAttribute<IfcOwnerHistory>(this, "OwnerHistory", value);
                refOwnerHistory = value;
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            long? val_OwnerHistory;
            if((val_OwnerHistory=row.Field<long?>("OwnerHistory"))!=null ) {
                refOwnerHistory = ObjectStore.Get<IfcOwnerHistory>((long)(int)val_OwnerHistory.Value);
            }
        }
        
        public List<IExProperty> GetAllProperties() {
           // Delegates entirely to ObjectStore, passing this instance.
           return ObjectStore.GetAllProperties(this);
        }
    }
}
