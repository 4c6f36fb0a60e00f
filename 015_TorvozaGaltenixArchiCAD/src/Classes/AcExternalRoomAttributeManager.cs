/*
 * Collects every attribute definition that a room (zone) mapping can offer. The sources are common
 * zone parameters, custom zone parameters, zone properties, and IFC attributes and properties read
 * from the currently selected zones. Each source is reached through an injected reader, and each
 * raw entry is wrapped as an ACZoneAttributeDefinition. The combined list is built once on the
 * first request and cached in a field. Attributes whose configured id no longer resolves are
 * patched with a definition rebuilt from the stored id and label.
 */
using Integration.Concepts;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class AcExternalRoomAttributeManager : IAcExternalRoomAttributeManager
    {
        private readonly ICanGetSelectedZones getSelectedZones;
        private readonly ICanReadIFCAttributes readIFCAttributesImp;
        private readonly ICanSerializeIFCAttributeDefinition ifcAttributeSerializer;
        private readonly ICanReadIFCProperties readIFCPropertiesImp;
        private readonly ICanSerializeIFCPropertyDefinition ifcPropSerializer;
        private readonly ICanExposeCommonZoneParameters exposeCommonZoneParameters;
        private readonly ICanExposeCustomZoneParameters exposeCustomZoneParameters;
        private readonly ICanGetZoneProperties getZoneProperties;
        private readonly ACPropDefSerializer propertyDefinitionSerializer;
        /// <summary>
        /// Stays null until the first call to GetAllExternalAttributeDefinitions, then holds the
        /// cached result.
        /// </summary>
        private List<IExternalAttributeDefinition> attributeDefinitions;

        public AcExternalRoomAttributeManager(ICanGetSelectedZones getSelectedZones, ICanReadIFCAttributes readIFCAttributesImp,
            ICanSerializeIFCAttributeDefinition ifcAttributeSerializer, ICanReadIFCProperties readIFCPropertiesImp, ICanSerializeIFCPropertyDefinition ifcPropSerializer,
            ICanExposeCommonZoneParameters exposeCommonZoneParameters, ICanExposeCustomZoneParameters exposeCustomZoneParameters, ICanGetZoneProperties getZoneProperties,
            ACPropDefSerializer propertyDefinitionSerializer)
        {
            this.getSelectedZones = getSelectedZones;
            this.readIFCAttributesImp = readIFCAttributesImp;
            this.ifcAttributeSerializer = ifcAttributeSerializer;
            this.readIFCPropertiesImp = readIFCPropertiesImp;
            this.ifcPropSerializer = ifcPropSerializer;
            this.exposeCommonZoneParameters = exposeCommonZoneParameters;
            this.exposeCustomZoneParameters = exposeCustomZoneParameters;
            this.getZoneProperties = getZoneProperties;
            this.propertyDefinitionSerializer = propertyDefinitionSerializer;
        }

        public bool SupportsAttributeCreation => false;

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // After the first call the cached list is returned unchanged. A later change of zone
            // selection therefore adds no new IFC definitions.
            if (attributeDefinitions != null)
            {
                return attributeDefinitions;
            }

            attributeDefinitions = new List<IExternalAttributeDefinition>();

            var zoneDefinitions = GetCommonZoneParameters().ToList();
            attributeDefinitions.AddRange(zoneDefinitions);

            var zoneCustomParameters = GetCustomZoneParameters().ToList();
            attributeDefinitions.AddRange(zoneCustomParameters);

            var zonePropertyDefinitions = GetZoneProperties().ToList();
            attributeDefinitions.AddRange(zonePropertyDefinitions);

           // The selection is read once and reused by both IFC readers. An empty selection yields
           // no IFC definitions, while the zone parameter and property sources are still included.
           var selectedZones = getSelectedZones.GetSelectedZones().ToList();

            var ifcAttributeDefinitions = GetIfcAttributeParameters(selectedZones).ToList();
            var ifcPropertyDefinitions = GetIfcPropertyParameters(selectedZones).ToList();

            // The final order of the list is common parameters, custom parameters, zone
            // properties, IFC attributes, then IFC properties.
            attributeDefinitions.AddRange(ifcAttributeDefinitions);
            attributeDefinitions.AddRange(ifcPropertyDefinitions);

            return attributeDefinitions;
        }

        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
            var id = element.ExternalAttributeId;
            var label = element.ExternalAttributeLabel;

            // The definition is rebuilt only from the id and label already stored on the
            // configuration element. The element keeps its mapping even though no matching
            // external definition was found.
            element.ExternalAttributeDefinition = new ACZoneAttributeDefinition(id, label, false);
        }

        private IEnumerable<ACExternalAttributeDefinition> GetCommonZoneParameters()
        {
            var externalParameters = exposeCommonZoneParameters.ExposeCommonZoneParameters();

            // Each exposed common parameter is wrapped one to one, with no filtering.
            return externalParameters.Select(x => new ACZoneAttributeDefinition(x));
        }

        private IEnumerable<IZoneAttributeDefinition> GetCustomZoneParameters()
        {
            return exposeCustomZoneParameters.ExposeCustomZoneParameters();
        }

        private IEnumerable<ACExternalAttributeDefinition> GetZoneProperties()
        {
            // The Id combines the property's group and id through the property-definition
            // serializer. The raw property id becomes the Description.
            var externalParameters = getZoneProperties.GetZoneProperties().Select(x =>
                new ACZoneAttributeDefinition(new ExternalParameter
                {
                    Id =  propertyDefinitionSerializer.Serialize(x.Group, x.Id),
                    Group = x.Group,
                    Description = x.Id,
                    ReadOnly = x.ReadOnly
                })
                {
                    // Empty or null descriptions are stored as null, so callers need to handle
                    // only one "no description" value.
                    LabelDescription = !string.IsNullOrEmpty(x.Description) ? x.Description : null
                }
            );

            return externalParameters;
        }

        private IEnumerable<ACExternalAttributeDefinition> GetIfcPropertyParameters(IEnumerable<ZoneHeader> selectedZones)
        {
            // Properties from all selected zones are merged and deduplicated by name, IFC type and
            // property-set name. If two zones carry the same Pset property, it appears once.
            var allIfcProperites = selectedZones.SelectMany(zone => readIFCPropertiesImp.ReadAllIFCProperties(zone.Guid))
                .DistinctByOrEmpty(p => new {p.Name, p.IFCType, p.PSetName}).ToList();
            // Pset name, property name and IFC type are encoded together into the Id. The same
            // three values are formatted into the readable Description.
            var externalParameters = allIfcProperites.Select(x =>new ACZoneAttributeDefinition(new ExternalParameter
                {
                    Id =  ifcPropSerializer.Serialize(x.PSetName, x.Name, x.IFCType),
                    Group = "IFC Properties",
                    Description = ifcPropSerializer.FormatDescription(x.PSetName, x.Name, x.IFCType),
                    ReadOnly = x.ReadOnly
                }) {
                    LabelDescription = !string.IsNullOrEmpty(x.Description) ? x.Description : null
                }
            );

            return externalParameters;
        }

        private IEnumerable<ACExternalAttributeDefinition> GetIfcAttributeParameters(IEnumerable<ZoneHeader> selectedZones)
        {
            // IFC attributes are deduplicated by name and IFC type only, because they have no
            // property set.
            var allIfcAttributes = selectedZones.SelectMany(zone => readIFCAttributesImp.ReadAllIFCAttributes(zone.Guid))
                .DistinctByOrEmpty(p => new {p.Name, p.IFCType}).ToList();
            // These are grouped under the same "IFC Properties" label as IFC properties. Unlike
            // properties, no LabelDescription is set.
            var externalParameters = allIfcAttributes.Select(x =>
                new ACZoneAttributeDefinition(new ExternalParameter
                {
                    Id = ifcAttributeSerializer.Serialize(x.Name, x.IFCType),
                    Group = "IFC Properties",
                    Description = ifcAttributeSerializer.FormatDescription(x.Name, x.IFCType),
                    ReadOnly = x.ReadOnly
                }));

            return externalParameters;
        }
    }
}
