// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// Adds no members. Every attribute and the Creators link come from IfcWorkControl.
    /// </summary>
    public class IfcWorkSchedule : IfcWorkControl
    {

    } // class IfcWorkSchedule
} // namespace
