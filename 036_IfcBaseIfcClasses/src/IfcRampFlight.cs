namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcRampFlight is a device that can be of a number of different types, with different geometrical representations and different general attributes and optional attributes.</para>
    /// 
    /// </summary>
    public class IfcRampFlight : IfcBuildingElement 
    {
    }
}
