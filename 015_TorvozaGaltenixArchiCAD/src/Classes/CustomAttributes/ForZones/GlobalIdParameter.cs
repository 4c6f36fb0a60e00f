/*
 * Exposes a zone's GUID as an external zone attribute. GetValueFrom reads the value from the
 * object passed in, which must be a GUID string, and SetValueTo rejects every write.
 */
using System;
using Infrastructure;
using Infrastructure.Syntax;
using JetBrains.Annotations;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
    public class GlobalIdParameter : CustomAttributeDefinition, IZoneAttributeDefinition, IExternalCustomAttributeDefinition
    {
        public override string Label => "Unique ID";
        public override string GroupLabel => "Zone";
        public override string StringId => "__GLOBAL_ID__";

        public ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Input that is not a string becomes null and fails TryParse, giving an empty
            // ElementValue; a valid GUID is returned in lowercase hyphenated "D" form, 8-4-4-4-12
            // digits.
            if (Guid.TryParse(fromObject as string, out var zoneID)) return new ElementValue(zoneID.ToString("D"));
            return new ElementValue(null);
        }

        public bool SetValueTo(object toObject, ElementValue value)
        {
            // Every write throws, naming the attribute by its StringId.
            throw new InvalidOperationException($"{StringId} is readonly");
        }
    }
}
