/*
 * Closed connected face set that also serves as a shell, with no members of its own.
 */
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcClosedShell : IfcConnectedFaceSet, IfcShell, ISelectClass, IInstance
    {
    }
}
