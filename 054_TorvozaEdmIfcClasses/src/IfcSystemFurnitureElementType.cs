using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The system furniture element type  is a reusable furniture element type that is interoperable with all other furniture element types. The predefined type attribute indicates 
    /// the type of element such as panel, desk, chair, which is the basic building block of a furniture system. Typically the system furniture element that is based on 
    /// this type is longer in length than it is high or wide. This gives it the profile/appearance of an elongated block that is used to build a system.
    /// </summary>
    public class IfcSystemFurnitureElementType : IfcFurnishingElementType
    {
        /// <summary>
        /// Adds no attributes; all type data, including any predefined type, comes from the base
        /// loader.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
