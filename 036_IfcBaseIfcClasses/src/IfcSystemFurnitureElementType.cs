namespace Ifc.Base.IfcClasses {
/// <desciption>
/// This element contains generic information of system furniture element type.
/// HISTORY:
/// New Entity in IFC Release 2.2
/// </desciption>
public class IfcSystemFurnitureElementType : IfcFurnishingElementType {
}

} // namespace Ifc.Base.IfcClasses
