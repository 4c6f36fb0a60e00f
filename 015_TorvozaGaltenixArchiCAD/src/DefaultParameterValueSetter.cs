/*
 * Writes a list of named parameter values onto one element by routing each parameter to the first
 * writer that claims it, in two variants: one for ordinary objects and one for zones. Names
 * recognised as IFC attributes, and then as IFC properties, go to the IFC writers when their
 * values are non-null. Of the rest, names the serializer can parse as property definitions go to
 * the property writer, and whatever is still unclaimed goes to the all-at-once writer. Both
 * SetParameters methods are iterators, so no write happens until the caller enumerates the result,
 * and the writes run in that order as enumeration goes on.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD {

/// <summary>
/// Object variant of the pipeline. Its result holds one entry per successful IFC write, one per
/// property the property writer reports back, and whatever the fallback writer returns.
/// </summary>
public class WriteObjectParameterValues : ICanWriteParameterValues {

	/// <summary>
	/// Receives every parameter that no earlier step consumed; its output is yielded unchanged.
	/// </summary>
	private readonly ICanWriteParameterValuesAllAtOnce allParamsWriter;
	private readonly ICanSetElementPropertyValues      implSetElementPropertyValues;
	private readonly ICanParseIFCPropertyDefinition    ifcPropertyParser;
	private readonly ICanParseIFCAttributeDefinition   ifcAttributeParser;
	private readonly ICanWriteIFCPropertyValue         ifcPropsWriter;
	private readonly ICanWriteIFCAttributeValue        ifcAttbsWriter;
	/// <summary>
	/// Decides which parameter names are property definitions and splits them into a group name and
	/// a property name.
	/// </summary>
	private readonly ICanSerializeACProperties         serializer;

	public WriteObjectParameterValues (ICanWriteParameterValuesAllAtOnce allParamsWriter, ICanSetElementPropertyValues  implSetElementPropertyValues, ICanSerializeACProperties serializer, ICanParseIFCPropertyDefinition ifcPropertyParser, ICanParseIFCAttributeDefinition ifcAttributeParser, ICanWriteIFCPropertyValue  ifcPropsWriter, ICanWriteIFCAttributeValue  ifcAttbsWriter) {
		this.allParamsWriter              = allParamsWriter;
		this.implSetElementPropertyValues = implSetElementPropertyValues;
		this.serializer                   = serializer;
		this.ifcPropertyParser            = ifcPropertyParser;
		this.ifcAttributeParser           = ifcAttributeParser;
		this.ifcPropsWriter               = ifcPropsWriter;
		this.ifcAttbsWriter               = ifcAttbsWriter;
	}

	public IEnumerable<ParameterValue> SetParameters (string elemGuid, IEnumerable<ParameterValue> elemParamsToSet) {

		// Copies the input into a private list, so the Remove calls further down never touch the
		// caller's collection and the input is enumerated only once.
		var remainingParamsToWrite = elemParamsToSet.ToList();

		// Parameters with a null value are not sent to the IFC writers even when their name
		// matches, so they stay in the remaining list and fall through to the later steps.
		var ifcAttributesToSet = remainingParamsToWrite
			.Where(x => ifcAttributeParser.IsIFCAttributeDefinition(x.ParamName))
			.Where(x => x.Value!=null)
			.Select(x => new ParsingResult<ParameterValue ,IAmIFCAttributeHeader>(x, ifcAttributeParser.Parse (x.ParamName)))
			.ToList();
		foreach (var ifcAttributeToSet in ifcAttributesToSet) {
			// A write that returns false yields nothing for that parameter; a successful write
			// echoes the source parameter marked as defined and editable.
			if (ifcAttbsWriter.WriteIFCAttributeValue(elemGuid, ifcAttributeToSet.Parsed.Name, ifcAttributeToSet.Parsed.IFCType, ifcAttributeToSet.Source.Value)) {
				yield return new ParameterValue(ifcAttributeToSet.Source) {
					IsDefined  = true,
					IsEditable = true,
				};
			}
		}

		// Both IFC filters run over the full list, so a name that both parsers accept is written
		// once as an attribute and once as a property.
		var ifcPropertiesToSet = remainingParamsToWrite
			.Where(x => ifcPropertyParser.IsIFCPropertyDefinition(x.ParamName))
			.Where(x => x.Value!=null)
			.Select(x => new ParsingResult<ParameterValue, IAmIFCPropertyHeader>(x, ifcPropertyParser.Parse (x.ParamName)))
			.ToList();

		foreach (var ifcPropertyToSet in ifcPropertiesToSet) {
			if (ifcPropsWriter.WriteIFCPropertyValue(elemGuid, ifcPropertyToSet.Parsed.PSetName, ifcPropertyToSet.Parsed.Name, ifcPropertyToSet.Parsed.IFCType, ifcPropertyToSet.Source.Value)) {
				yield return new ParameterValue(ifcPropertyToSet.Source) {
					IsDefined  = true,
					IsEditable = true,
				};
			}
		}

		// Every parameter picked by the IFC passes is dropped here whether or not its write
		// returned true, so it is never offered to the property or fallback writers. Matching goes
		// through ParameterValue.Equals via Contains. Example: with A an IFC attribute valued 5
		// and B an IFC property whose value is null, only A is removed and B goes on.
		remainingParamsToWrite = remainingParamsToWrite
			.Where(p => !ifcPropertiesToSet.Select (ifc => ifc.Source).Contains (p))
			.Where(p => !ifcAttributesToSet.Select (ifc => ifc.Source).Contains (p))
			.ToList();

		// parse every section of the list of parameter values setting them on the element property values
		var elementPropertyValues = remainingParamsToWrite
			.Where(x => serializer.IsValidFormat(x.ParamName))
			.Select(x => new ParsingResult<ParameterValue, ACPropertyDefinition>(x, serializer.Deserialize(x.ParamName)))
			.Select(x => new ParsingResult<ParameterValue, ACPropertyValue>(x.Source, new ACPropertyValue {
				ParamName  = x.Parsed.PropertyName,
				GroupName  = x.Parsed.GroupName,
				Value      = x.Source.Value,
				IsDefined  = x.Source.IsDefined,
				IsEditable = x.Source.IsDefined,
			}))
			.ToList()
			;

		// ToList runs the property writer once before any of its results are yielded. Only the
		// values it returns count as written.
		var upsertedACPropertyValues = implSetElementPropertyValues.SetPropertyValues(elemGuid, elementPropertyValues.Select(x => x.Parsed)).ToList();

		foreach (ACPropertyValue elementProperty in upsertedACPropertyValues) {
			// Each returned value is matched back to its request by property name and group name;
			// First throws if the writer returns a pair that was not requested.
			var originalValue = elementPropertyValues.First(x => x.Parsed.ParamName==elementProperty.ParamName && x.Parsed.GroupName==elementProperty.GroupName);
			// Removes only the first remaining parameter with that name, so the fallback writer
			// does not receive it. Properties the writer did not return stay in the list.
			remainingParamsToWrite.Remove(remainingParamsToWrite.First(x => x.ParamName==originalValue.Source.ParamName));
			// The caller gets back its own parameter name, with the value and flags as the
			// property writer reported them.
			yield return new ParameterValue {
				ParamName  = originalValue.Source.ParamName,
				Value      = elementProperty.Value,
				IsEditable = elementProperty.IsEditable,
				IsDefined  = elementProperty.IsDefined
			};
		}

		// writer remaining
		var remainingResult = allParamsWriter.WriteAllParameterValues(elemGuid, remainingParamsToWrite);
		// Yields the fallback results as they are enumerated, whereas the zone variant collects
		// them with ToList first.
		foreach (var paramVal in remainingResult) {
			yield return paramVal;
		}
	}
}

/// <summary>
/// Zone variant of the same pipeline. It uses a concrete serializer for zone property names and
/// skips the property writer when nothing is left after the IFC passes.
/// </summary>
public class WriteZoneParameterValues : ICanWriteParameterValues {

	private readonly ICanWriteParameterValuesAllAtOnce allParamsWriter;
	private readonly ICanSetElementPropertyValues      zonePropertyValueWriter;
	private readonly ICanParseIFCPropertyDefinition    ifcPropertyParser;
	private readonly ICanParseIFCAttributeDefinition   ifcAttributeParser;
	private readonly ICanWriteIFCPropertyValue         ifcPropsWriter;
	private readonly ICanWriteIFCAttributeValue        ifcAttbsWriter;
	private readonly ACPropDefSerializer               zonePropDefSerializer;

	public WriteZoneParameterValues (ICanWriteParameterValuesAllAtOnce allParamsWriter, ICanSetElementPropertyValues zonePropertyValueWriter, ICanParseIFCPropertyDefinition ifcPropertyParser, ICanWriteIFCPropertyValue ifcPropsWriter, ICanParseIFCAttributeDefinition ifcAttributeParser, ICanWriteIFCAttributeValue ifcAttbsWriter, ACPropDefSerializer zonePropDefSerializer) {
		this.allParamsWriter            = allParamsWriter;
		this.zonePropertyValueWriter    = zonePropertyValueWriter;
		this.ifcPropertyParser          = ifcPropertyParser;
		this.ifcPropsWriter             = ifcPropsWriter;
		this.ifcAttributeParser         = ifcAttributeParser;
		this.ifcAttbsWriter             = ifcAttbsWriter;
		this.zonePropDefSerializer      = zonePropDefSerializer;
	}

	public IEnumerable<ParameterValue> SetParameters (string elemGuid, IEnumerable<ParameterValue> elemParamsToSet) {

		// Reuses the caller's list when it already is one, since the queries below enumerate it
		// several times. Later removals apply only to the separate remaining list built by ToList.
		var paramsToSet = (elemParamsToSet as IList<ParameterValue>) ?? elemParamsToSet.ToList();

		var ifcAttributesToSet = paramsToSet
			.Where(x => ifcAttributeParser.IsIFCAttributeDefinition(x.ParamName))
			.Where(x => x.Value!=null)
			.Select(x => new ParsingResult<ParameterValue, IAmIFCAttributeHeader>(x, ifcAttributeParser.Parse (x.ParamName)))
			.ToList();
		foreach (var ifcAttributeToSet in ifcAttributesToSet) {
			if (ifcAttbsWriter.WriteIFCAttributeValue(elemGuid, ifcAttributeToSet.Parsed.Name, ifcAttributeToSet.Parsed.IFCType, ifcAttributeToSet.Source.Value)) {
				yield return new ParameterValue(ifcAttributeToSet.Source) {
					IsDefined  = true,
					IsEditable = true,
				};
			}
		}

		var ifcPropertiesToSet = paramsToSet
			.Where(x => ifcPropertyParser.IsIFCPropertyDefinition(x.ParamName))
			.Where(x => x.Value!=null)
			.Select(x => new ParsingResult<ParameterValue, IAmIFCPropertyHeader>(x, ifcPropertyParser.Parse (x.ParamName)))
			.ToList();

		foreach (var ifcPropertyToSet in ifcPropertiesToSet) {
			if (ifcPropsWriter.WriteIFCPropertyValue(elemGuid, ifcPropertyToSet.Parsed.PSetName, ifcPropertyToSet.Parsed.Name, ifcPropertyToSet.Parsed.IFCType, ifcPropertyToSet.Source.Value)) {
				yield return new ParameterValue(ifcPropertyToSet.Source) {
					IsDefined  = true,
					IsEditable = true,
				};
			}
		}

		var remainingParamsToWrite = paramsToSet
			.Where(p => !ifcPropertiesToSet.Select (ifc => ifc.Source).Contains (p))
			.Where(p => !ifcAttributesToSet.Select (ifc => ifc.Source).Contains (p))
			.ToList();

		// With no parameters left, the zone property writer is not called at all and the fallback
		// writer receives an empty list.
		if (remainingParamsToWrite.Any()) {
			// parse every section of the list of parameter values setting them on the element property values
			var zonePropertyValues = remainingParamsToWrite
				.Where(x => zonePropDefSerializer.IsValidFormat(x.ParamName))
				.Select(x => new ParsingResult<ParameterValue, ACPropertyDefinition>(x, zonePropDefSerializer.Deserialize(x.ParamName)))
				.Select(x => new ParsingResult<ParameterValue, ACPropertyValue>(x.Source, new ACPropertyValue {
					ParamName  = x.Parsed.PropertyName,
					GroupName  = x.Parsed.GroupName,
					Value      = x.Source.Value,
					IsDefined  = x.Source.IsDefined,
					IsEditable = x.Source.IsDefined,
				}))
				.ToList()
				;

			var upsertedZonePropertyValues = zonePropertyValueWriter.SetPropertyValues(elemGuid, zonePropertyValues.Select(x => x.Parsed)).ToList();

			foreach (var writtenParameter in upsertedZonePropertyValues) {
				var originalValue = zonePropertyValues.First(x => x.Parsed.ParamName==writtenParameter.ParamName && x.Parsed.GroupName==writtenParameter.GroupName);
				remainingParamsToWrite.Remove(remainingParamsToWrite.First(x => x.ParamName==originalValue.Source.ParamName));
				yield return new ParameterValue {
					ParamName  = originalValue.Source.ParamName,
					Value      = writtenParameter.Value,
					IsEditable = writtenParameter.IsEditable,
					IsDefined  = writtenParameter.IsDefined
				};

			}
		}

		// writer remaining
		var remainingResult = allParamsWriter.WriteAllParameterValues(elemGuid, remainingParamsToWrite).ToList();
		// The ToList above has already run the fallback writer to completion before the first of
		// its results is yielded here.
		foreach (var paramVal in remainingResult) {
			yield return paramVal;
		}
	}
}

}
