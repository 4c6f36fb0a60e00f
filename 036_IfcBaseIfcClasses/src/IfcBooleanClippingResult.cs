using System.Linq;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A specialization of a boolean result that uses the difference operator to eliminate negative half spaces from some given shape. Therefore, the second operand of a clipping result must have subtype IfcHalfSpaceSolid.
    ///</para> 
    /// HISTORY: new entity in IFC Release 2.0
    ///</summary>
    public class IfcBooleanClippingResult : IfcBooleanResult
    {
    }
}
