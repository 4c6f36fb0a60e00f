/*
 * Holds a single notation value as a string label in the attribute table.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcClassificationNotationFacet : Instance
    {

        public IfcLabel NotationValue
        {
            get => (IfcLabel)(string)Attributes["NotationValue"];
            set => SetAttribute("NotationValue", (string)value);
        }


    }
}
