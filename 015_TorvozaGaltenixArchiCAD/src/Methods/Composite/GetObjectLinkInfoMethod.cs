/*
 * Builds link info for an ArchiCAD object element, starting with the answer from the general
 * element link-info method. If that answer left the key parameter undefined and the key name is
 * recognised as an IFC attribute, an IFC property or an ArchiCAD property-definition string, the
 * parameter is read through the object parameter reader. A copy of the info is then returned with
 * the key value filled in. Otherwise the first answer is returned unchanged.
 */
using System.Linq;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Methods.Composite
{
    public class GetObjectLinkInfoMethod : IDiscoverableCompositeMethod, ICanGetObjectLinkInfo
    {
        private readonly ICanGetElementLinkInfo getElementLinkInfo;
        private readonly ICanParseIFCAttributeDefinition attributeParser;
        private readonly ICanParseIFCPropertyDefinition propertyParser;
        private readonly ACPropDefSerializer propertyDefinitionParser;
        private readonly ICanReadElementParameterValues readerObjects;

        public GetObjectLinkInfoMethod(
            ICanGetElementLinkInfo getElementLinkInfo, 
            ICanParseIFCAttributeDefinition attributeParser,
            ICanParseIFCPropertyDefinition propertyParser,
            ACPropDefSerializer propertyDefinitionParser)
        {
            this.getElementLinkInfo = getElementLinkInfo;
            this.attributeParser = attributeParser;
            this.propertyParser = propertyParser;
            this.propertyDefinitionParser = propertyDefinitionParser;
            // The object parameter reader comes from the global container when the instance is
            // built, not from the constructor arguments.
            this.readerObjects = Container.Instance.Get<ReadObjectParameterValues>();
        }


        public ACElementInfo GetObjectLinkInfo(string elemGuid, string keyParamName)
        {
            var elementInfo = getElementLinkInfo.GetElementLinkInfo(elemGuid, keyParamName);
            if (!IsCustomObjectParameter(elementInfo, keyParamName))
            {
                return elementInfo;
            }

            return WithExtraKeyParameterObject(elementInfo, keyParamName);
        }


        private bool IsCustomObjectParameter(ACElementInfo obj, string keyParamName)
        {
            // Both conditions are needed: a key parameter that is already defined is never read
            // again, and a name that matches none of the three parsers is left as it is.
            return !obj.IsKeyParamDefined && 
                (attributeParser.IsIFCAttributeDefinition(keyParamName) || 
                propertyParser.IsIFCPropertyDefinition(keyParamName) ||
                propertyDefinitionParser.IsValidFormat(keyParamName));
        }


        private ACElementInfo WithExtraKeyParameterObject(ACElementInfo elementInfo, string keyParamName)
        {
            // Only the first returned value is taken, and it is used only if its name equals
            // keyParamName, so a mismatch leaves elementInfo as it was.
            ParameterValue param = readerObjects.GetParameterValues(elementInfo.Guid, new[] { keyParamName }).FirstOrDefault();
            if (param.ParamName == keyParamName)
            {
                // A new instance is built with IsKeyParamDefined set to true, and every other
                // field is copied from the original.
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
