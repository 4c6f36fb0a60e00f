/*
 * Named unit with a short abbreviation, which UnitValue appends when writing a width for XSL.
 */
namespace Domain
{
    public class UnitType
    {
        public UnitType(string name, string abbreviation)
        {
            Name = name;
            Abbreviation = abbreviation;
        }

        public string Name { get; }
        public string Abbreviation { get; }
    }
}
