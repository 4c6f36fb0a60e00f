// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// Adds no members. Every attribute and the Creators link come from IfcWorkControl.
    /// </summary>
    public class IfcWorkPlan : IfcWorkControl
    {
    } // class IfcWorkPlan
} // namespace
