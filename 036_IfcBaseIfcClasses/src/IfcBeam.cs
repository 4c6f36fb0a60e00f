using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///An IfcBeam is a building element whose main span is predominantly horizontal and is subjected primarily to bending.
    ///</para> 
    ///</summary>
    public class IfcBeam : IfcBuildingElement
    {
    }
}
