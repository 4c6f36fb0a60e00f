/*
 * A named property value with settable unit type, unit name and unit prefix, plus its text form.
 */
namespace Ifc.Base
{
    /// <summary>Used to pass properties around (IfcPropertySingleValue).</summary>
    public interface IExProperty
    {
        string Name { get; }
        object Value { get; }
        string UnitType { get; set; }
        string UnitName { get; set; }
        string UnitPrefix { get; set; }

        string ToString();
    }
}
