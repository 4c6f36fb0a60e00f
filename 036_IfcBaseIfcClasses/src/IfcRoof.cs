/*
 * Adds a roof shape enum, held in Attributes, to the building element base.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System;
    
    public class IfcRoof : IfcBuildingElement  {
        public IfcRoofTypeEnum ShapeType {
            get{
                Object t = Attributes["ShapeType"];
                // A non-empty exact member name is parsed, a stored enum value is returned as is,
                // and anything else yields FLAT_ROOF.
                if (t is String && !String.IsNullOrEmpty((String)t) && Enum.IsDefined(typeof(IfcRoofTypeEnum), (String)t)) {
                    return (IfcRoofTypeEnum)Enum.Parse(typeof(IfcRoofTypeEnum), (String)t);
                } else if (t is IfcRoofTypeEnum) {
                    return (IfcRoofTypeEnum)t;
                }
                else return IfcRoofTypeEnum.FLAT_ROOF;
            }
            set{
                SetAttribute("ShapeType", value);
            }
        }
    }
}
