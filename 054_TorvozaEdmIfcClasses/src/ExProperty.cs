/*
 * Wraps a property value with an optional unit type, name and prefix. Blank or whitespace unit
 * strings are stored as null, so callers test units only against null.
 */
using System;
using Integration.Concepts.Model;

namespace Torvoza.Edm.IfcClasses
{
    public class ExProperty : IExProperty
    {
        public ExProperty(object value, string unitType = null, string unitName = null, string unitPrefix = null)
        {
            Value = value;
            UnitType = String.IsNullOrWhiteSpace(unitType) ? null : unitType;
            UnitName = String.IsNullOrWhiteSpace(unitName) ? null : unitName;
            UnitPrefix = String.IsNullOrWhiteSpace(unitPrefix) ? null : unitPrefix;
        }

        public object Value { get; private set; }
        public string UnitType { get; set; }
        public string UnitName { get; set; }
        public string UnitPrefix { get; set; }

        public override string ToString()
        {
            // The text form is the value's own string with surrounding whitespace trimmed, e.g. "
            // 12.5 " gives "12.5".
            return Value.ToString().Trim();
        }
    }
}
