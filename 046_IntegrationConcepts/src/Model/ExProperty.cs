using System;

namespace Integration.Concepts.Model
{
    /// <summary>
    /// Default implementation of IExProperty
    /// </summary>
    public class ExProperty : IExProperty
    {
        public ExProperty(
            Object value,
            string unitType = null,
            string unitName = null,
            string unitPrefix = null)
        {
            Value = value;
            // Blank unit strings become null, so a null check alone tells whether a unit was
            // given.
            UnitType = String.IsNullOrWhiteSpace(unitType) ? null : unitType;
            UnitName = String.IsNullOrWhiteSpace(unitName) ? null : unitName;
            UnitPrefix = String.IsNullOrWhiteSpace(unitPrefix) ? null : unitPrefix;
        }

        /// <summary>
        /// Value from either galteNix or from another sync target application
        /// </summary>
        public Object Value { get; private set; }

        /// <summary>
        /// UnitType, eg. from galteNix or another application sync target
        /// If the UnitType matches the InputUnitTypes in the configuration, then the value will be converted (in order to be transferable to/from) galteNix
        /// If null, it is assumed to be of the type of the conversion target.
        /// </summary>
        public string UnitType { get; set; }

        /// <summary>
        /// Unit name is the string value, as it is shown in 3rd party applications.
        /// 
        /// Note that galteNix typically shows 'm2', where Revit shows 'm²'
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Prefix tells wether the unit is used in combination with e.g. $, €, £, or something else.
        /// 
        /// Note that it is assumed that the unit prefix comes before the value.
        /// </summary>
        public string UnitPrefix { get; set; }

        public override string ToString()
        {
            // Throws when Value is null.
            return (Value.ToString()).Trim();
        }

    }
}
