/*
 * Adds a free-text ElementType label to IfcTypeProduct, stored as a string in the Attributes
 * dictionary.
 */
namespace Ifc.Base.IfcClasses
{
    public abstract class IfcElementType : IfcTypeProduct
    {

        public IfcLabel ElementType
        {
            get
            {
                return ((IfcLabel)(((string)(this.Attributes["ElementType"]))));
            }
            set
            {
                this.SetAttribute("ElementType", ((string)(value)));
            }
        }
    }
}
