using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A bounded surface is a surface whose geometry is finite in at least one parametric direction.
    ///</para> 
    ///HISTORY: Entity is defined as ABSTRACT SUPERTYPE. No attributes or explicit constraints.
    ///</summary>
    public class IfcBoundedSurface : IfcSurface
    {
    }
}
