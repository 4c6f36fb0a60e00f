/*
 * Exposes a zone's IFC identifier as an external zone attribute. GetValueFrom parses the object
 * passed in as a GUID string and converts it with IfcGuid.ToIfcGuid, and SetValueTo rejects every
 * write.
 */
using System;
using Infrastructure;
using Infrastructure.Integration;
using Infrastructure.Syntax;
using JetBrains.Annotations;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD.Classes.CustomAttributes.ForZones
{
    [UsedImplicitly]
    public class GlobalIfcIdParameter : CustomAttributeDefinition, IZoneAttributeDefinition, IExternalCustomAttributeDefinition
    {
        public override string Label => "Archicad IFC ID";
        public override string GroupLabel => "Zone";
        public override string StringId => "__GLOBAL_IFC_ID__";

        public ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Input that is not a string becomes null through the as cast, TryParse rejects it,
            // and the attribute reads as empty.
            if (!Guid.TryParse(fromObject as string, out var zoneID)) return new ElementValue(null);
            // The parsed GUID is converted, not returned in its plain text form.
            return new ElementValue(IfcGuid.ToIfcGuid(zoneID));
        }

        public bool SetValueTo(object toObject, ElementValue value)
        {
            throw new InvalidOperationException($"{StringId} is readonly");
        }
    }
}
