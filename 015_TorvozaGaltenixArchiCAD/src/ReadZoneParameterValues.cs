/*
 * Resolves zone parameter values for a list of descriptor strings, trying sources in a fixed
 * order. IFC attribute descriptors are answered from one full read of the element's IFC
 * attributes, IFC property descriptors from one full read of its IFC properties, and descriptors
 * the property definition serializer accepts from the element property reader. Only defined
 * element property values are taken there; undefined ones, together with unrecognised descriptors,
 * fall through to the all-at-once reader, which is called only when something remains. Results are
 * produced lazily as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD;

public class ReadZoneParameterValues : ICanReadElementParameterValues
{
    private readonly ICanReadParameterValuesAllAtOnce readAllElementParameterValues;
    private readonly ICanReadIFCProperties readIFCPropertiesService;
    private readonly ICanParseIFCPropertyDefinition ifcPropDefinitionParser;
    private readonly ICanParseIFCAttributeDefinition ifcAttbDefinitionParser;
    private readonly ICanReadIFCAttributes readIFCAttributesService;
    private readonly ICanReadElementPropertyValues readElementPropertiesServices;
    /// <summary>
    /// Concrete serializer used both to recognise element property descriptors and to deserialize
    /// them into definitions.
    /// </summary>
    private readonly ACPropDefSerializer propertyDefinitionParser;

    public ReadZoneParameterValues(ICanReadParameterValuesAllAtOnce readAllElementParameterValues, ICanReadIFCProperties readIFCPropertiesService, ICanParseIFCPropertyDefinition ifcPropDefinitionParser, ICanParseIFCAttributeDefinition ifcAttbDefinitionParser, ICanReadIFCAttributes readIFCAttributesService, ICanReadElementPropertyValues readElementPropertiesService, ACPropDefSerializer propertyDefinitionParser)
    {
        this.readAllElementParameterValues = readAllElementParameterValues;
        this.readIFCPropertiesService = readIFCPropertiesService;
        this.ifcPropDefinitionParser = ifcPropDefinitionParser;
        this.ifcAttbDefinitionParser = ifcAttbDefinitionParser;
        this.readIFCAttributesService = readIFCAttributesService;
        readElementPropertiesServices = readElementPropertiesService;
        this.propertyDefinitionParser = propertyDefinitionParser;
    }

    public IEnumerable<ParameterValue> GetParameterValues(string elementGuid, IEnumerable<string> parameterDescriptors)
    {
        // A list argument is reused without copying and a null argument becomes an empty list;
        // later removals work on a fresh list built from it, so the caller's list is not changed.
        IList<string> paramDescrs = parameterDescriptors as IList<string> ?? (parameterDescriptors ?? Enumerable.Empty<string>()).ToList();
        var ifcAttributeDescrs = PickIFCAttributeDefinitions(paramDescrs).ToList();
        if (ifcAttributeDescrs.Any())
        {
            // Read once and materialized so every requested attribute is matched against the same
            // in-memory list; skipped when no attribute was requested.
            var allIfcAttributes = ReadAllIFCAttributeValues(elementGuid).ToList();
            var ifcAttrParamValues = TakeValuesOfRequestedIFCAttributes(ifcAttributeDescrs, allIfcAttributes).ToList();
            foreach (var ifcAttrParamValue in ifcAttrParamValues)
            {
                yield return ifcAttrParamValue;
            }
        }

        // Property descriptors are picked from the full descriptor list, not from what the
        // attribute step left.
        var ifcPropertyDescrs = PickIFCPropertyDefinitions(paramDescrs).ToList();
        if (ifcPropertyDescrs.Any())
        {
            var allifcProperties = ReadAllIFCPropertiesValues(elementGuid).ToList();
            var ifcPropertyParamValues = TakeValuesOfRequestedIFCProperties(ifcPropertyDescrs, allifcProperties).ToList();
            foreach (var ifcPropertyParamValue in ifcPropertyParamValues)
            {
                yield return ifcPropertyParamValue;
            }
        }

        // Keeps descriptors not claimed by either IFC step, compared by their original strings;
        // for example [A, B, C] with A an IFC property descriptor leaves [B, C].
        List<string> remainingParameterDescrs = paramDescrs.Where((string p) => !ifcPropertyDescrs.Select((ParsingResult<string, IAmIFCPropertyHeader> x) => x.Source).Contains(p) && !ifcAttributeDescrs.Select((ParsingResult<string, IAmIFCAttributeHeader> x) => x.Source).Contains(p)).ToList();
        if (remainingParameterDescrs.Any())
        {
            // Each accepted string is paired with its deserialized definition so an answer can be
            // reported under the caller's descriptor.
            var zonePropDefs = remainingParameterDescrs.Where(propertyDefinitionParser.IsValidFormat).Select(x => new ParsingResult<string, ACPropertyDefinition>(x, propertyDefinitionParser.Deserialize(x))).ToList();
            var zonePropertyValues = readElementPropertiesServices.ReadElementPropertyValues(elementGuid, zonePropDefs.Select(x => x.Parsed));
            // Undefined values are skipped, so their descriptors stay in the remainder and get a
            // second chance from the all-at-once reader.
            foreach (ACPropertyValue propertyValue in zonePropertyValues.Where(x => x.IsDefined))
            {
                // Values carry only group and property names, so the definition and its source
                // string are looked up again by that pair.
                var foundPropDef = zonePropDefs.First(x => x.Parsed.GroupName == propertyValue.GroupName && x.Parsed.PropertyName == propertyValue.ParamName);
                // Answered descriptors leave the remainder; the loop enumerates the reader's
                // results, not this list. Example: if B comes back defined, only C remains for the
                // fallback.
                remainingParameterDescrs.Remove(foundPropDef.Source);
                yield return new ParameterValue
                {
                    ParamName = foundPropDef.Source,
                    Value = propertyValue.Value,
                    IsDefined = propertyValue.IsDefined,
                    IsEditable = propertyValue.IsEditable
                };
            }
        }

        // The fallback reader is not called when every descriptor was already answered.
        if (remainingParameterDescrs.Any())
        {
            var remainingParamValues = ReadRemainingParameterValues(elementGuid, remainingParameterDescrs).ToList();
            foreach (ParameterValue parameterValue in remainingParamValues)
            {
                yield return parameterValue;
            }
        }
    }

    private IEnumerable<ParsingResult<string, IAmIFCAttributeHeader>> PickIFCAttributeDefinitions(IEnumerable<string> paramDescrs)
    {
        foreach (string paramDescr in paramDescrs.Where(ifcAttbDefinitionParser.IsIFCAttributeDefinition))
        {
            IAmIFCAttributeHeader parsed = ifcAttbDefinitionParser.Parse(paramDescr);
            yield return new ParsingResult<string, IAmIFCAttributeHeader>
            {
                Source = paramDescr,
                Parsed = parsed
            };
        }
    }

    private IEnumerable<ParsingResult<string, IAmIFCPropertyHeader>> PickIFCPropertyDefinitions(IEnumerable<string> paramDescrs)
    {
        foreach (string paramDescr in paramDescrs.Where(ifcPropDefinitionParser.IsIFCPropertyDefinition))
        {
            IAmIFCPropertyHeader parsed = ifcPropDefinitionParser.Parse(paramDescr);
            yield return new ParsingResult<string, IAmIFCPropertyHeader>
            {
                Source = paramDescr,
                Parsed = parsed
            };
        }
    }

    /// <summary>
    /// Produces one value per requested attribute, in request order, whether or not the zone has
    /// that attribute.
    /// </summary>
    private IEnumerable<ParameterValue> TakeValuesOfRequestedIFCAttributes(IEnumerable<ParsingResult<string, IAmIFCAttributeHeader>> ifcAttributeDescrs, List<IFCAttributeHeader> allIfcAttributes)
    {
        foreach (ParsingResult<string, IAmIFCAttributeHeader> ifcAttribute in ifcAttributeDescrs)
        {
            // An attribute counts as defined only if it exists and has a value; the && in
            // IsEditable skips reading ReadOnly when it is undefined.
            bool isDefined = allIfcAttributes.Any((IFCAttributeHeader x) => Equals(x, ifcAttribute.Parsed) && x.HasValue);
            IFCAttributeHeader foundIfcAttribute = allIfcAttributes.FirstOrDefault((IFCAttributeHeader x) => Equals(x, ifcAttribute.Parsed));
            yield return new ParameterValue
            {
                ParamName = ifcAttribute.Source,
                Value = foundIfcAttribute.Value,
                IsDefined = isDefined,
                IsEditable = isDefined && !foundIfcAttribute.ReadOnly
            };
        }
    }

    private IEnumerable<ParameterValue> TakeValuesOfRequestedIFCProperties(IEnumerable<ParsingResult<string, IAmIFCPropertyHeader>> ifcPropertyDescrs, List<IFCPropertyHeader> allIfcProperties)
    {
        foreach (ParsingResult<string, IAmIFCPropertyHeader> ifcProperty in ifcPropertyDescrs)
        {
            // A property counts as defined as soon as a header with the same property set and name
            // exists.
            bool isDefined = allIfcProperties.Any((IFCPropertyHeader x) => Equals(x, ifcProperty.Parsed));
            IFCPropertyHeader foundIfcAttribute = allIfcProperties.FirstOrDefault((IFCPropertyHeader x) => Equals(x, ifcProperty.Parsed));
            yield return new ParameterValue
            {
                ParamName = ifcProperty.Source,
                Value = foundIfcAttribute.Value,
                IsDefined = isDefined,
                IsEditable = isDefined && !foundIfcAttribute.ReadOnly
            };
        }
    }

    private IEnumerable<IFCPropertyHeader> ReadAllIFCPropertiesValues(string elementGuid) => readIFCPropertiesService.ReadAllIFCProperties(elementGuid);

    private IEnumerable<IFCAttributeHeader> ReadAllIFCAttributeValues(string elementGuid) => readIFCAttributesService.ReadAllIFCAttributes(elementGuid);

    /// <summary>
    /// Passes all remaining descriptors to the reader as one batch.
    /// </summary>
    private IEnumerable<ParameterValue> ReadRemainingParameterValues(string elementGuid, IList<string> parameterDescriptors) => readAllElementParameterValues.ReadAllParameterValues(elementGuid, parameterDescriptors);

    /// <summary>
    /// Attributes match by name alone, case-sensitively under the invariant culture.
    /// </summary>
    private static bool Equals(IFCAttributeHeader first, IAmIFCAttributeHeader second) => string.Equals(first.Name, second.Name, StringComparison.InvariantCulture);

    /// <summary>
    /// Properties match only when both the property set name and the property name agree.
    /// </summary>
    private static bool Equals(IFCPropertyHeader first, IAmIFCPropertyHeader second) => string.Equals(first.PSetName, second.PSetName, StringComparison.InvariantCulture) && string.Equals(first.Name, second.Name, StringComparison.InvariantCulture);
}
