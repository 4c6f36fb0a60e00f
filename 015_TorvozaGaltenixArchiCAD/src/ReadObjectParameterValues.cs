/*
 * Answers a request for an element's parameter values, where each parameter is named by a
 * descriptor string, by sending each descriptor to the source that understands it. IFC attribute
 * descriptors are resolved first against one full read of the element's IFC attributes, then IFC
 * property descriptors against one full read of its IFC properties. Descriptors of neither kind
 * that the property serializer accepts are deserialized and read as element property values, and
 * whatever is still left goes to the all-at-once reader. Results are produced lazily, so no
 * service is called until the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD;

public class ReadObjectParameterValues : ICanReadElementParameterValues
{
    /// <summary>
    /// Fallback reader for the descriptors that no other source in this class answered.
    /// </summary>
    private readonly ICanReadParameterValuesAllAtOnce readAllElementParameterValues;
    private readonly ICanReadElementPropertyValues implReadObjectPropertyValues;
    /// <summary>
    /// Decides which leftover descriptors are element property definitions and turns them into
    /// ACPropertyDefinition values.
    /// </summary>
    private readonly ICanSerializeACProperties serializer;
    private readonly ICanParseIFCAttributeDefinition ifcAttributeParser;
    private readonly ICanParseIFCPropertyDefinition ifcPropertyParser;
    private readonly ICanReadIFCAttributes readIfcAttributes;
    private readonly ICanReadIFCProperties readIfcProperties;

    public ReadObjectParameterValues(ICanReadParameterValuesAllAtOnce readAllElementParameterValues, ICanReadElementPropertyValues implReadObjectPropertyValues, ICanSerializeACProperties serializer, ICanParseIFCAttributeDefinition ifcAttributeParser, ICanParseIFCPropertyDefinition ifcPropertyParser, ICanReadIFCAttributes readIfcAttributes, ICanReadIFCProperties readIfcProperties)
    {
        this.readAllElementParameterValues = readAllElementParameterValues;
        this.implReadObjectPropertyValues = implReadObjectPropertyValues;
        this.serializer = serializer;
        this.ifcAttributeParser = ifcAttributeParser;
        this.ifcPropertyParser = ifcPropertyParser;
        this.readIfcAttributes = readIfcAttributes;
        this.readIfcProperties = readIfcProperties;
    }

    public IEnumerable<ParameterValue> GetParameterValues(string elementGuid, IEnumerable<string> parameterDescriptors)
    {
        // Copied to a list so the descriptors are enumerated once and the later filtering and
        // removal work on a private copy, not on the caller's sequence.
        List<string> remainingParameterDescriptors = parameterDescriptors.ToList();
        // ToList fixes the parse results, so each descriptor is parsed once and its Source string
        // can be compared later without running the parser again.
        var ifcAttributeDescriptors = PickIFCAttributeDefinitions(remainingParameterDescriptors).ToList();

        if (ifcAttributeDescriptors.Any())
        {
            // All attributes are fetched in one call and matched in memory, rather than one call
            // per requested attribute; the call is skipped when no attribute was requested.
            List<IFCAttributeHeader> allIfcAttributes = readIfcAttributes.ReadAllIFCAttributes(elementGuid).ToList();
            List<ParameterValue> ifcAttrParamValues = TakeValuesOfRequestedIFCAttributes(ifcAttributeDescriptors, allIfcAttributes).ToList();
            foreach (ParameterValue parameterValue in ifcAttrParamValues)
            {
                yield return parameterValue;
            }
        }

        var ifcPropertyDescriptors = PickIFCPropertyDefinitions(remainingParameterDescriptors).ToList();

        if (ifcPropertyDescriptors.Any())
        {
            List<IFCPropertyHeader> allIfcProperties = readIfcProperties.ReadAllIFCProperties(elementGuid).ToList();
            List<ParameterValue> ifcPropertyParamValues = TakeValuesOfRequestedIFCProperties(ifcPropertyDescriptors, allIfcProperties).ToList();
            foreach (ParameterValue parameterValue in ifcPropertyParamValues)
            {
                yield return parameterValue;
            }
        }

        // Drops every descriptor already answered as an IFC attribute or property, comparing by
        // the original string. Example: for [A, B, C] where A is an IFC attribute descriptor, the
        // list becomes [B, C].
        remainingParameterDescriptors = remainingParameterDescriptors.Where((string p) => !ifcPropertyDescriptors.Select((ParsingResult<string, IAmIFCPropertyHeader> x) => x.Source).Contains(p) && !ifcAttributeDescriptors.Select((ParsingResult<string, IAmIFCAttributeHeader> x) => x.Source).Contains(p)).ToList();
        // Only strings the serializer accepts are deserialized; each keeps its source string so
        // the answer can be reported under the name the caller used.
        List<ParsingResult<string, ACPropertyDefinition>> objectPropertyParameters = (from x in remainingParameterDescriptors
                                                                          where serializer.IsValidFormat(x)
                                                                          select new ParsingResult<string, ACPropertyDefinition>(x, serializer.Deserialize(x))).ToList();
        IEnumerable<ACPropertyValue> values = implReadObjectPropertyValues.ReadElementPropertyValues(elementGuid, objectPropertyParameters.Select((ParsingResult<string, ACPropertyDefinition> x) => x.Parsed));
        foreach (ACPropertyValue propertyValue in values)
        {
            // The reader's values carry only group and property names, so the matching definition,
            // and with it the source string, is found again by that pair.
            ParsingResult<string, ACPropertyDefinition> t = objectPropertyParameters.First((ParsingResult<string, ACPropertyDefinition> x) => x.Parsed.GroupName == propertyValue.GroupName && x.Parsed.PropertyName == propertyValue.ParamName);
            // Removing the answered descriptor keeps it from reaching the fallback reader;
            // List.Remove drops only one occurrence. The loop walks the reader's results, not this
            // list, so the removal does not disturb it. Undefined values are also returned and
            // removed here.
            remainingParameterDescriptors.Remove(t.Source);
            yield return new ParameterValue
            {
                ParamName = t.Source,
                Value = propertyValue.Value,
                IsDefined = propertyValue.IsDefined,
                IsEditable = propertyValue.IsEditable
            };
        }

        // Everything left, such as C in the example above, is handed to the all-at-once reader,
        // even when the list is empty.
        IEnumerable<ParameterValue> parameterValues = readAllElementParameterValues.ReadAllParameterValues(elementGuid, remainingParameterDescriptors);
        foreach (ParameterValue item in parameterValues)
        {
            yield return item;
        }
    }

    private IEnumerable<ParsingResult<string, IAmIFCAttributeHeader>> PickIFCAttributeDefinitions(IEnumerable<string> paramDescrs)
    {
        foreach (string paramDescr in paramDescrs.Where(ifcAttributeParser.IsIFCAttributeDefinition))
        {
            IAmIFCAttributeHeader parsed = ifcAttributeParser.Parse(paramDescr);
            yield return new ParsingResult<string, IAmIFCAttributeHeader>
            {
                Source = paramDescr,
                Parsed = parsed
            };
        }
    }

    private IEnumerable<ParsingResult<string, IAmIFCPropertyHeader>> PickIFCPropertyDefinitions(IEnumerable<string> paramDescrs)
    {
        foreach (string paramDescr in paramDescrs.Where(ifcPropertyParser.IsIFCPropertyDefinition))
        {
            IAmIFCPropertyHeader parsed = ifcPropertyParser.Parse(paramDescr);
            yield return new ParsingResult<string, IAmIFCPropertyHeader>
            {
                Source = paramDescr,
                Parsed = parsed
            };
        }
    }

    /// <summary>
    /// Produces one value per requested attribute, in request order, whether or not the element has
    /// that attribute.
    /// </summary>
    private IEnumerable<ParameterValue> TakeValuesOfRequestedIFCAttributes(IEnumerable<ParsingResult<string, IAmIFCAttributeHeader>> ifcAttributeDescrs, List<IFCAttributeHeader> allIfcAttributes)
    {
        foreach (ParsingResult<string, IAmIFCAttributeHeader> ifcAttribute in ifcAttributeDescrs)
        {
            // An attribute counts as defined only if it exists on the element and has a value;
            // editable also needs it to be not read-only, and the && skips reading ReadOnly when
            // it is undefined.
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
            // Unlike attributes, a property counts as defined as soon as a header with the same
            // property set and name exists, without checking for a value.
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

    /// <summary>
    /// Attributes match by name alone, case-sensitively under the invariant culture.
    /// </summary>
    private static bool Equals(IFCAttributeHeader first, IAmIFCAttributeHeader second) => string.Equals(first.Name, second.Name, StringComparison.InvariantCulture);

    /// <summary>
    /// Properties match only when both the property set name and the property name agree.
    /// </summary>
    private static bool Equals(IFCPropertyHeader first, IAmIFCPropertyHeader second) => string.Equals(first.PSetName, second.PSetName, StringComparison.InvariantCulture) && string.Equals(first.Name, second.Name, StringComparison.InvariantCulture);
}
