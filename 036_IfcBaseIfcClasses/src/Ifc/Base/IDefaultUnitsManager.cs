/*
 * Looks up the unit to use for a given unit type.
 */
using Ifc.Base.IfcClasses;

namespace Ifc.Base
{
    public interface IDefaultUnitsManager
    {
        IfcUnit GetFor(IfcUnitEnum unitType);
    }
}
