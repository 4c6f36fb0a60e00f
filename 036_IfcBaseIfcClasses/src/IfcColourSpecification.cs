/*
 * Abstract colour base that contributes a Name label stored as a string attribute.
 */
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcColourSpecification : Instance, IfcColour, ISelectClass, IInstance
    {
        public IfcLabel Name
        {
            get => (IfcLabel)(string)Attributes["Name"];
            set => SetAttribute("Name", (string)value);
        }
    }
}
