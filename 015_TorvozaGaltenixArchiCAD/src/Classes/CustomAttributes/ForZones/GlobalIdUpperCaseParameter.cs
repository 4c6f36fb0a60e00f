using System;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    /// <summary>
    /// GlobalIdUpperCaseParameter Attribute
    /// </summary>
    public class GlobalIdUpperCaseParameter : CustomAttributeDefinition, IZoneAttributeDefinition, IExternalCustomAttributeDefinition
    {

        public override string Label
        {
            // Gives the zone's unique ID in its upper-case GUID form.
            get { return "Unique ID (Uppercase)"; }
        }

        public override string GroupLabel{get{return "Zone";}}

        /// <summary>
        /// Gets the user defined string identifier.
        /// </summary>
        public override string StringId
        {
            // Has an identifier of its own, used only for zones.
            get { return "__GLOBAL_ID_UPPER__"; }
        }

        /// <summary>
        /// The function to retrieve the element or item attribute value of an object or item
        /// </summary>
        /// <param name="fromObject">The object instance on which to retrieve.</param>
        /// <param name="getValueAsRequestType">Defines whether to get raw values for long values.</param>
        /// <returns></returns>
        public ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Any input that is not a string, or does not parse as a GUID, gives an empty value
            // rather than an exception.
            Guid globalId;
            string guidText = fromObject as string;
            if (!Guid.TryParse(guidText, out globalId))
            {
                return new ElementValue(null);
            }

            // The "D" format is hyphenated and has no braces. For example, "{ab12…}" becomes
            // "AB12…-…", and the result is always 36 characters.
            return new ElementValue(globalId.ToString("D").ToUpper());
        }

        /// <summary>
        /// Always throws, so the attribute can only be read.
        /// </summary>
        public bool SetValueTo(object toObject, ElementValue value)
        {
            throw new InvalidOperationException($"{StringId} is readonly");
        }
    }
}
