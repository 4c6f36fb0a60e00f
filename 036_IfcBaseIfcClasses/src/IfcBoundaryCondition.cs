using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The boundary condition is an abstract supertype which is the root of a hierarchy of boundary condition definitions. 
    ///</para> 
    /// HISTORY changed to abstract supertype in IFC2x2
    ///</summary>
    public abstract class IfcBoundaryCondition : Instance
    {
        /// <summary>
        /// <para>
        /// Name of the boundary condition providing a key for any boundary condition stored in the product model.
        /// </para> 
        /// </summary>
        public IfcLabel Name { get { return (IfcLabel)(string)Attributes["Name"]; } set { SetAttribute(@"Name", (string)value); } }
    }
}
