/*
 * Holds a named value with optional unit descriptors for display.
 */
namespace Ifc.Base
{
    public class ExProperty : IExProperty
    {
        public ExProperty()
        {
            
        }
        
        public ExProperty(string name, object value, string unitType = null, string unitName = null, string unitPrefix = null)
        {
            Name = name;
            Value = value;
            // Blank or whitespace-only unit strings are stored as null; the property setters below
            // do not normalize this way.
            UnitType = string.IsNullOrWhiteSpace(unitType) ? null : unitType;
            UnitName = string.IsNullOrWhiteSpace(unitName) ? null : unitName;
            UnitPrefix = string.IsNullOrWhiteSpace(unitPrefix) ? null : unitPrefix;
        }

        public string Name { get; }
        public object Value { get; }

        public string UnitType { get; set; }
        public string UnitName { get; set; }
        public string UnitPrefix { get; set; }

        /// <summary>
        /// UnitPrefix is not printed, and null units leave trailing spaces; for example, Name
        /// "Width", Value 2 and no units give "Width: 2  ".
        /// </summary>
        public override string ToString() => $"{Name}: {Value} {UnitType} {UnitName}";
    }
}
