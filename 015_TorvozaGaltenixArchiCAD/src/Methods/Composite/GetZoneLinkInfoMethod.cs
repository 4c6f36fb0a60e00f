/*
 * Builds link info for an ArchiCAD zone by the same steps as for objects, with the general element
 * link-info method answering first. Only when that answer left the key parameter undefined and the
 * key name parses as an IFC attribute, an IFC property or an ArchiCAD property definition is the
 * value read through the zone parameter reader. A matching value yields a copy of the info with
 * IsKeyParamDefined set to true and KeyParamValue set.
 */
using Torvoza.Galtenix.ArchiCAD.Classes;
using System.Linq;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Methods.Composite
{
    public class GetZoneLinkInfoMethod : IDiscoverableCompositeMethod, ICanGetZoneLinkInfo
    {
        private readonly ICanGetElementLinkInfo getElementLinkInfo;
        private readonly ICanParseIFCAttributeDefinition attributeParser;
        private readonly ICanParseIFCPropertyDefinition propertyParser;
        private readonly ACPropDefSerializer propertyDefinitionParser;
        private readonly ICanReadElementParameterValues readerZone;

        public GetZoneLinkInfoMethod(
            ICanGetElementLinkInfo getElementLinkInfo,
            ICanParseIFCAttributeDefinition attributeParser,
            ICanParseIFCPropertyDefinition propertyParser,
            ACPropDefSerializer propertyDefinitionParser)
        {
            this.getElementLinkInfo = getElementLinkInfo;
            this.attributeParser = attributeParser;
            this.propertyParser = propertyParser;
            this.propertyDefinitionParser = propertyDefinitionParser;
            // The zone reader comes from the global container, not from the constructor arguments.
            this.readerZone = Container.Instance.Get<ReadZoneParameterValues>();
        }
        
        public ACElementInfo GetZoneLinkInfo(string elemGuid, string keyParamName)
        {
            var elementInfo = getElementLinkInfo.GetElementLinkInfo(elemGuid, keyParamName);
            if (!IsCustomZoneParameter(elementInfo, keyParamName))
            {
                return elementInfo;
            }
            return WithExtraKeyParameterZone(elementInfo, keyParamName);
        }


        private bool IsCustomZoneParameter(ACElementInfo zone, string keyParamName)
        {
            return !zone.IsKeyParamDefined && 
                (attributeParser.IsIFCAttributeDefinition(keyParamName) ||
                propertyParser.IsIFCPropertyDefinition(keyParamName) ||
                propertyDefinitionParser.IsValidFormat(keyParamName));
        }


        private ACElementInfo WithExtraKeyParameterZone(ACElementInfo elementInfo, string keyParamName)
        {
            // Unlike the object variant, this picks the first value whose name matches, so extra
            // or reordered values from the reader do not hide the key parameter.
            ParameterValue param = readerZone.GetParameterValues(elementInfo.Guid, new[] { keyParamName })
                .FirstOrDefault(x => x.ParamName == keyParamName);
            // When the name check fails, elementInfo is returned as it came in.
            if (param.ParamName == keyParamName)
            {
                elementInfo = new ACElementInfo
                {
                    Name = elementInfo.Name,
                    Guid = elementInfo.Guid,
                    IsEditable = elementInfo.IsEditable,
                    IsKeyParamDefined = true,
                    IsVisible = elementInfo.IsVisible,
                    KeyParamValue = param.Value
                };
            }
            return elementInfo;
        }
    }
}
