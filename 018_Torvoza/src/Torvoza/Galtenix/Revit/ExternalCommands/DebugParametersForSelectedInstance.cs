/*
 * Debug command that compares how the add-in's value lookups and Revit's own parameter accessors
 * read the first selected element, and its family type when it has one. Execute opens a
 * transaction on the document and calls the attribute report twice, first for every definition and
 * then only for those holding data. It then calls the raw parameter report for the element and for
 * its symbol, and rolls the transaction back so the model keeps nothing. Both reports format one
 * line per attribute or parameter through GetParameterValue and pass text to Output, OutputHeader1
 * and OutputHeader2.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Infrastructure;
using Infrastructure.Units;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Integration.Concepts;
using Integration.Concepts.Model;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class DebugParametersForSelectedInstance : GaltenixCommand
    {
        protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
        {
            // OfType<Element> drops any selected object that is not a Revit Element, so a
            // selection of only non-elements also ends in the no-selection branch.
            var selected = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<Element>().ToList();
            if (selected.Count == 0)
            {
                Output("No Selection! Aborting");
                return Result.Cancelled;
            }

            if (selected.Count > 1)
            {
                Output("More than one selected - using first");
            }

            // The list has at least one entry here and OfType never yields null, so instance is
            // non-null for the rest of Execute.
            var instance = selected.FirstOrDefault();
            // The reads run inside this transaction, and a transaction that fails to start ends
            // the command as Failed before anything is read.
            var trans = RevitUtils.InitializeTransaction(data.Document);
            if (trans.Start("Debug attributes") != TransactionStatus.Started)
            {
                TaskDialog.Show("Unable to start transaction", "Unable to create a transaction in Revit. Aborting");
                return Result.Failed;
            }

            OuputElementValueForAllInstanceConfigAttributes(instance, data, false);
            OuputElementValueForAllInstanceConfigAttributes(instance, data, true);
            OutputElementParametersWithGetElementPropertyValue(instance, data);
            var fi = instance as FamilyInstance;
            if (fi != null && fi.Symbol != null)
            {
                OutputElementParametersWithGetElementPropertyValue(fi.Symbol, data);
            }
            // RollBack discards anything the value reads changed, so the document is left as it
            // was before the command.
            trans.RollBack();
            return Result.Succeeded;
        }

        /// <summary>
        /// Builds a fresh RevitExternalInstanceAttributeManager on each call and reports every
        /// external attribute definition for the element. Each line holds an untyped and a typed
        /// GetElementValue result, plus the raw parameter value for parameter-based definitions.
        /// When onlyOutputWhenData is true, rows with neither a parameter value nor an untyped
        /// value are left out.
        /// </summary>
        private void OuputElementValueForAllInstanceConfigAttributes(Element instance, Classes.IRevitCommandData data, bool onlyOutputWhenData)
        {
            var attributeManager = new RevitExternalInstanceAttributeManager(data);
            var allAttributeDefinitions = attributeManager.GetAllExternalAttributeDefinitions();

            OutputHeader1("Available attributes in RevitExternalInstanceAttributeManager:");
            // Definitions sharing a StringId are grouped and reported first. For example, two
            // definitions with the same id give one warning header followed by two lines, one per
            // definition.
            var duplicateIds = allAttributeDefinitions.GroupBy(def => def.StringId).Where(g => g.Count() > 1);
            foreach (var duplicate in duplicateIds)
            {
                OutputHeader2(string.Format("WARNING: Duplicate ids!: {0}", duplicate.Key));
                foreach (var duplicateAttr in duplicate)
                {
                    Output(string.Format("{0}: {1} - {2}", duplicateAttr.StringId, duplicateAttr.GroupLabel, duplicateAttr.Label));
                }
            }

            foreach (var group in allAttributeDefinitions.GroupBy(a => a.GroupLabel))
            {
                OutputHeader2(group.Key);
                foreach (var attributeDef in group.OrderBy(d => d.Label))
                {
                    var extraInfo = string.Empty;
                    Parameter param = null;
                    // A definition that does not implement IExternalCustomAttributeDefinition is
                    // read through its Revit parameter, so param stays null for custom attributes
                    // and extraInfo stays empty.
                    var customAttrib = attributeDef as IExternalCustomAttributeDefinition;
                    if (customAttrib == null)
                    {
                        var att = (RevitExternalAttributeDefinition) attributeDef; //It's not a custom attrib, this can only mean that it's based on a parameter
                        param = att.GetParameterFrom(instance);
                        if (param != null)
                        {
                            extraInfo = string.Format(" Param: {0}", GetParameterValue(param));
                        }
                    }

                    var valueWithoutRequest = RevitUtils.GetElementValue(data.Document, instance, attributeDef);
                    // By default the typed request asks for text. Only a parameter stored as a
                    // double switches it to a number in millimetres, and requestType labels which
                    // case was used in the output line.
                    var request = new TestGetValueRequest {RequestDataType = AttributeDataType.Text};
                    var requestType = "text/undef";
                    if (param != null && param.StorageType == StorageType.Double)
                    {
                        request = new TestGetValueRequest { RequestDataType = AttributeDataType.Number, RequestUnitType = UnitTypes.Length_Mm};
                        requestType = "numeric/mm";
                    }
                    var valueWithRequest = RevitUtils.GetElementValue(data.Document, instance, attributeDef, request);

                    var shouldOutput = true;
                    if (onlyOutputWhenData)
                    {
                        // The && pairs bind before ||, so a row is shown when either the
                        // parameter's value string or the untyped value is non-empty and not "0".
                        // With param null, the ?. gives null, the first pair is false, and
                        // param.AsValueString() is never reached.
                        shouldOutput = !string.IsNullOrEmpty(param?.AsValueString()) && param.AsValueString() != "0" ||
                                       !string.IsNullOrEmpty(valueWithoutRequest.StringValue) && valueWithoutRequest.StringValue != "0";
                    }
                    if (shouldOutput)
                    {
                        // The label is left-aligned in 60 characters and both values are
                        // right-aligned in 40, which keeps rows in columns across the report.
                        Output(string.Format("{0,-60} GetElementValue(Undefined): {1,40}, GetElementValue({2}): {3,40}{4} Id: {5}", attributeDef.Label, string.Format("'{0}'", valueWithoutRequest.Value), requestType, string.Format("'{0}' ({1})", valueWithRequest.Value, valueWithRequest.UnitType), extraInfo, attributeDef.StringId));
                    }
                }
            }
        }

        /// <summary>
        /// Lists the element's own parameters grouped by ParameterGroup and ordered by name. For
        /// each it shows the raw value, its storage details, GetElementPropertyValue with no
        /// request and with a request, and whether it is built-in, shared or a project parameter.
        /// </summary>
        private void OutputElementParametersWithGetElementPropertyValue(Element element, Classes.IRevitCommandData data)
        {
            OutputHeader1(string.Format("Element params and GetElementPropertyValue for params: {0}", element));
            // Only InternalDefinition parameters pass this filter, which keeps the cast in the
            // grouping below and the later `as InternalDefinition` from ever producing null.
            var allParams = element.Parameters.Cast<Parameter>().Where(p => p.Definition is InternalDefinition);
            var parametersByGroup = allParams.GroupBy(p => ((InternalDefinition)p.Definition).ParameterGroup.ToString());

            foreach (var groups in parametersByGroup)
            {
                OutputHeader2(string.Format("ParamGroup: {0}", groups.Key));
                foreach (var param in groups.OrderBy(p => p.Definition.Name))
                {
                    var internalDef = param.Definition as InternalDefinition;
                    IGetElementValueRequestType request = new TestGetValueRequest { RequestDataType = AttributeDataType.Text };
                    if (param.StorageType == StorageType.Double)
                    {
                        request = new TestGetValueRequest { RequestDataType = AttributeDataType.Number, RequestUnitType = UnitTypes.Length_Mm };
                    }
                    // Maybe.Nothing asks GetElementPropertyValue for its default conversion, while
                    // the next call passes the text request or the millimetre request chosen
                    // above. This lets the two results be compared side by side.
                    var valueUndefined = RevitUtils.GetElementPropertyValue(data.Document, param, Maybe<IGetElementValueRequestType>.Nothing);
                    var valueLengthMm = RevitUtils.GetElementPropertyValue(data.Document, param, Maybe.AThing(request));
                    var valueAsText = string.Format("GetElementPropertyValue: (undefined): {0,-35} ({1}), (mm): {2,-35} ({3})", string.Format("'{0}'", valueUndefined.Value), valueUndefined.UnitType, string.Format("'{0}'", valueLengthMm.Value), valueLengthMm.UnitType);

                    var paramDetails = GetParameterValue(param);
                    var paramTechDetails = string.Format("IsReadOnly: {0,-5} StorageType: {1,-9} ParamType: {2,-8}", param.IsReadOnly, param.StorageType, param.Definition.ParameterType);

                    string extraDetails;
                    // A built-in id is checked before IsShared, so a parameter reporting both is
                    // labelled by its BuiltInParameter. Only parameters that are neither are
                    // labelled as project parameters.
                    if (internalDef.BuiltInParameter != BuiltInParameter.INVALID)
                    {
                        extraDetails = string.Format(" BuiltInParameter.{0}", internalDef.BuiltInParameter);
                    }
                    else if (param.IsShared)
                    {
                        extraDetails = string.Format(" Shared parameter: GUID: {0}", param.GUID);
                    }
                    else
                    {
                        extraDetails = " Project parameter (not shared)";
                    }

                    var outputLine = string.Format("{0,-25} {1} {2} {3} {4}", internalDef.Name, paramDetails, paramTechDetails, valueAsText, extraDetails);
                    Output(outputLine);
                }
            }
        }

        private void TestGetValues()
        {
            
        }

        /// <summary>
        /// Reads the value with the accessor that matches StorageType and returns the display value
        /// string, the accessor used and the raw value in padded columns. A StorageType outside the
        /// listed cases throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetParameterValue(Parameter parameter)
        {
            string location;
            var value = string.Empty;
            switch (parameter.StorageType)
            {
                case StorageType.None:
                    location = "StorageType.None??";
                    value = "<??>";
                    break;
                case StorageType.Integer:
                    location = "AsInteger():";
                    value = string.Format("'{0}'", parameter.AsInteger());
                    break;
                case StorageType.Double:
                    location = "AsDouble():";
                    value = string.Format("'{0}'", parameter.AsDouble());
                    break;
                case StorageType.String:
                    location = "AsString():";
                    value = string.Format("'{0}'", parameter.AsString());
                    break;
                case StorageType.ElementId:
                    location = "AsElementId():";
                    value = string.Format("'{0}'", parameter.AsElementId());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return string.Format("ValueString: {0,-35} {1,-14} {2,-20}", string.Format("'{0}'", parameter.AsValueString()), location, value);
        }

        private void Output(string msg)
        {
        }

        private void OutputHeader1(string msg)
        {
        }

        private void OutputHeader2(string msg)
        {
        }

        /// <summary>
        /// Property bag that carries the requested data type and unit into the GetElementValue and
        /// GetElementPropertyValue calls.
        /// </summary>
        private class TestGetValueRequest : IGetElementValueRequestType
        {
            public AttributeDataType RequestDataType { get; set; }
            public UnitTypes RequestUnitType { get; set; }
        }
    }
}
