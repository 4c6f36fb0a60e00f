using System;
using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>    The reinforcement element, such as bar or mesh, is a specialisation of the basic building element. It is associated with a building structural material IfcMaterial which has, apart from the specified common building material properties, specific reinforcing material properties.</para>
    /// <para>Rationale: A reinforcing element, such as either a single reinforcing bar or a group of reinforcing bars, is always associated with a single structural member. As such, a reinforcing element is always a component of another building element and subtyped from the entity IfcBuildingElementComponent.</para>
    /// 
    /// </summary>
    abstract public class IfcReinforcingElement : IfcBuildingElementComponent 
    {
        /// <summary>
        /// <para>    Grade of steel material.</para>
        /// 
        /// </summary>
        public IfcLabel SteelGrade
        {
            get
            {
                // Shared by all reinforcing element subclasses; a non-string stored value throws
                // on read.
                return (IfcLabel)(String)Attributes["SteelGrade"];
            }
            set
            {
                SetAttribute<String>("SteelGrade", (String)value);
            }
        }
    }
}
