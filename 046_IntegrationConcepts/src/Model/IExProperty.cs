/*
 * Describes an untyped property value with unit type, name and prefix strings.
 */
namespace Integration.Concepts.Model
{
    public interface IExProperty
    {
        object Value { get; }
        string UnitType { get; set; }
        string UnitName { get; set; }
        string UnitPrefix { get; set; }
        string ToString();
    }
}
