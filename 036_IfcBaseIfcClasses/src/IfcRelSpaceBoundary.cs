/*
 * Wraps a space-boundary relationship record. Its two enum attributes live in the inherited
 * Attributes table. Its three links to other instances are cached in fields and resolved through
 * ObjectStore on each read. Setters write through ObjectStore or SetAttribute first and then
 * update the cached field. LoadValues fills the links from a data row after the base class has
 * loaded its own columns.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    using System;
    
    public class IfcRelSpaceBoundary : IfcRelConnects  {
        /// <summary>
        /// Holds the space object itself, yet the getter still resolves it again through
        /// ObjectStore rather than returning it directly.
        /// </summary>
        private IfcSpace refRelatingSpace;
        /// <summary>
        /// Holds only an id wrapper for the element, filled either from the id the setter gets back
        /// or from the row in LoadValues.
        /// </summary>
        private Unknown refRelatedBuildingElement;
        private Unknown refConnectionGeometry;
        public IfcPhysicalOrVirtualEnum PhysicalOrVirtualBoundary {
            get{
                Object t = Attributes["PhysicalOrVirtualBoundary"];
                // The string branch is case-sensitive, since Enum.IsDefined with a string matches
                // member names exactly. A name in a different case, an empty string or null falls
                // through to the PHYSICAL default.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcPhysicalOrVirtualEnum), (String)t)) {
                    return (IfcPhysicalOrVirtualEnum)Enum.Parse(typeof(IfcPhysicalOrVirtualEnum), (String)t);
                } else if (t is IfcPhysicalOrVirtualEnum) {
                    return (IfcPhysicalOrVirtualEnum)t;
                }
                else return IfcPhysicalOrVirtualEnum.PHYSICAL;
            }
            set{
                SetAttribute("PhysicalOrVirtualBoundary", value);
            }
        }
        
        public IfcInternalOrExternalEnum InternalOrExternalBoundary {
            get{
                Object t = Attributes["InternalOrExternalBoundary"];
                // Same parsing rule as PhysicalOrVirtualBoundary, with INTERNAL as the fallback.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcInternalOrExternalEnum), (String)t)) {
                    return (IfcInternalOrExternalEnum)Enum.Parse(typeof(IfcInternalOrExternalEnum), (String)t);
                } else if (t is IfcInternalOrExternalEnum) {
                    return (IfcInternalOrExternalEnum)t;
                }
                else return IfcInternalOrExternalEnum.INTERNAL;
            }
            set{
                SetAttribute("InternalOrExternalBoundary", value);
            }
        }
        public IfcSpace RelatingSpace {
            get{
                if (refRelatingSpace == null) {
                    return null;
                }
                return ObjectStore.Get<IfcSpace>((IInstance)refRelatingSpace);
            }
            set {
                // The store is updated before the cached field, so if this call throws, the field
                // keeps its old value.
                ObjectStore.SetInstanceAttribute<IfcSpace>(this, "RelatingSpace", value);
                refRelatingSpace = value;
            }
        }
        public IfcElement RelatedBuildingElement {
            get{
                if (refRelatedBuildingElement == null) {
                    return null;
                }
                return ObjectStore.Get<IfcElement>(refRelatedBuildingElement);
            }
            set {
                long vptr = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatedBuildingElement", value);
                 // The returned id is narrowed to int. A set to null still stores a non-null
                 // Unknown, so after any set the getter asks ObjectStore instead of returning null
                 // early.
                 refRelatedBuildingElement = new Unknown((int)vptr);
            }
        }
       
        public IfcConnectionGeometry ConnectionGeometry {
            get{
                if (refConnectionGeometry == null) {
                    return null;
                }
                return ObjectStore.Get<IfcConnectionGeometry>(refConnectionGeometry);
            }
            set {
                long vptr = ObjectStore.SetInstanceAttribute<IfcConnectionGeometry>(this, "ConnectionGeometry", value);
                 refConnectionGeometry = new Unknown((int)vptr);
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            long? val_RelatingSpace;
            // A null column leaves the field as it was. A non-null value is narrowed through int
            // before the lookup, so ids must fit in 32 bits to keep their number.
            if((val_RelatingSpace=row.Field<long?>("RelatingSpace"))!=null ) {
                refRelatingSpace = ObjectStore.Get<IfcSpace>((long)(int)val_RelatingSpace.Value);
            }
            long? val_RelatedBuildingElement;
            if((val_RelatedBuildingElement=row.Field<long?>("RelatedBuildingElement"))!=null ) {
                refRelatedBuildingElement = new Unknown((int)val_RelatedBuildingElement.Value);
            }
            long? val_ConnectionGeometry;
            if((val_ConnectionGeometry=row.Field<long?>("ConnectionGeometry"))!=null ) {
                refConnectionGeometry = new Unknown((int)val_ConnectionGeometry.Value);
            }
        }
    }
}
