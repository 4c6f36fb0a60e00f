/*
 * Revit command that writes to the debug output how the first selected element's attribute and
 * parameter values read through several routes, and then discards any model changes. Execute opens
 * a transaction and runs the attribute dump twice. The first pass lists every definition, and the
 * second lists only those that carry data. It then dumps the element's own parameters and, for a
 * family instance, those of its type, before rolling back. Each printed line sets an unrequested
 * reading beside one requested as text or as millimetres, so the value routes can be compared. All
 * output goes to System.Diagnostics.Debug listeners, not to the Revit UI.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Result = Autodesk.Revit.UI.Result;
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	internal class DebugParametersForSelectedInstance : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			var curSelectedInstances = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).ToList();
			// An empty selection returns Failed after a debug line only; the user sees no dialog.
			if (curSelectedInstances.Count == 0)
			{
				Output("No Selection! Aborting");
				return Result.Failed;
			}
			if (curSelectedInstances.Count > 1)
			{
				Output("More than one selected - using first");
			}

			// With several elements selected, only the first one returned by GetSelectedObjects is
			// inspected.
			var instance = curSelectedInstances.FirstOrDefault();

			// Every read below runs inside this transaction, and the RollBack at the end undoes
			// whatever they changed in the document.
			var transaction = RevitUtils.InitializeTransaction(data.Document);
			var transactionStatus = transaction.Start("Debug attributes");
			if (transactionStatus != TransactionStatus.Started)
			{
				TaskDialog.Show("Unable to start transaction", "Unable to create a transaction in Revit. Aborting");
				// If the transaction cannot start, a dialog is shown and Cancelled is returned
				// before anything is written.
				return Result.Cancelled;
			}

			OuputElementValueForAllInstanceConfigAttributes(instance, data, false);
			OuputElementValueForAllInstanceConfigAttributes(instance, data, true);

			OutputElementParametersWithGetElementPropertyValue(instance, data);

			// Only a FamilyInstance with a non-null Symbol gets its type's parameters dumped as
			// well; any other element stops after its own parameters.
			var fi = instance as FamilyInstance;
			if (fi?.Symbol != null)
			{
				OutputElementParametersWithGetElementPropertyValue(fi.Symbol, data);
			}

			transaction.RollBack();

			return Result.Succeeded;
		}

		/// <summary>
		/// Creates a fresh RevitExternalInstanceAttributeManager on each call, so the definitions
		/// are loaded once per pass. Duplicate StringIds are reported first. Definitions are then
		/// grouped by GroupLabel and sorted by Label. When onlyOutputWhenData is true, a definition
		/// is printed only if its parameter's value string or the unrequested StringValue is
		/// neither empty nor "0".
		/// </summary>
		private void OuputElementValueForAllInstanceConfigAttributes(Element instance, IRevitCommandData data, bool onlyOutputWhenData)
		{
			var attrbuteManager = new RevitExternalInstanceAttributeManager(data);
			var allDefs = attrbuteManager.GetAllExternalAttributeDefinitions();

			OutputHeader1("Available attributes in RevitExternalInstanceAttributeManager:");
			// Example: three definitions sharing one StringId give one warning header and three
			// lines, while unique ids print nothing here.
			foreach (var dupGroup in allDefs.GroupBy(def => def.StringId).Where(g => g.Count() > 1))
			{
				OutputHeader2("WARNING: Duplicate ids!: " + dupGroup.Key);
				foreach (var dup in dupGroup)
				{
					Output(dup.StringId + ": " + dup.GroupLabel + " - " + dup.Label);
				}
			}

			foreach (var defGrp in allDefs.GroupBy(a => a.GroupLabel))
			{
				OutputHeader2(defGrp.Key);
				foreach (var def in defGrp.OrderBy(d => d.Label))
				{
					var instanceParamText = string.Empty;

					Parameter instanceParam = null;
					// Custom definitions are not read through a parameter, so instanceParam stays
					// null and the Param column is empty. Every other definition is cast to
					// RevitExternalAttributeDefinition, and the cast throws InvalidCastException
					// for any other type.
					if (!(def is IExternalCustomAttributeDefinition))
					{
						var nonCustomDef = (RevitExternalAttributeDefinition)def;
						instanceParam = nonCustomDef.GetParameterFrom(instance);
						if (instanceParam != null)
						{
							instanceParamText = " Param: " + GetParameterValue(instanceParam);
						}
					}

					var valNoUnitConvert = RevitUtils.GetElementValue(data.Document, instance, def);
					var requestNonUndef = new TestGetValueRequest { RequestDataType = AttributeDataType.Text };
					var noUnitConvertText = "text/undef";
					// Double-stored parameters are re-read as a decimal in millimetres. Everything
					// else, including definitions without a parameter, is requested as text.
					if (instanceParam != null && instanceParam.StorageType == StorageType.Double)
					{
						requestNonUndef = new TestGetValueRequest { RequestDataType = AttributeDataType.Decimal, RequestUnitType = UnitTypes.Millimeter };
						noUnitConvertText = "numeric/mm";
					}
					var valWithUnitConvert = RevitUtils.GetElementValue(data.Document, instance, def, (Integration.Concepts.Model.IGetElementValueRequestType)requestNonUndef);

					var outputValue = true;
					if (onlyOutputWhenData)
					{
						// && binds tighter than ||, so either side alone is enough: a parameter
						// value string of "0" with a StringValue of "12" still prints. With a null
						// instanceParam, the ?. yields null, IsNullOrEmpty is true, and
						// AsValueString is never called on null.
						outputValue = !string.IsNullOrEmpty(instanceParam?.AsValueString()) && instanceParam.AsValueString() != "0"
							|| !string.IsNullOrEmpty(valNoUnitConvert.StringValue) && valNoUnitConvert.StringValue != "0";
					}
					if (outputValue)
					{
						// The label is left-padded to 60 characters and both value columns are
						// right-aligned in 40, so the lines line up in the debug window.
						Output($"{def.Label,-60} GetElementValue(Undefined): {$"'{valNoUnitConvert.Value}'",40}, GetElementValue({noUnitConvertText}): {$"'{valWithUnitConvert.Value}' ({valWithUnitConvert.UnitType})",40}{instanceParamText} Id: {def.StringId}");
					}
				}
			}
		}

		/// <summary>
		/// Takes only parameters whose Definition is an InternalDefinition, groups them by
		/// ParameterGroup name and sorts each group by parameter name. Each line holds the typed
		/// raw value, the read-only, storage and type flags, two GetElementPropertyValue reads and
		/// the parameter's origin.
		/// </summary>
		private void OutputElementParametersWithGetElementPropertyValue(Element element, IRevitCommandData data)
		{
			OutputHeader1($"Element params and GetElementPropertyValue for params: {element}");
			var elementParamsGroupByGroup = element
				.Parameters.Cast<Parameter>()
				.Where(p => p.Definition is InternalDefinition)
				.GroupBy(p => ((InternalDefinition)p.Definition).ParameterGroup.ToString());

			foreach (var parameterGroup in elementParamsGroupByGroup)
			{
				OutputHeader2($"ParamGroup: {parameterGroup.Key}");
				foreach (var parameter in parameterGroup.OrderBy(p => p.Definition.Name))
				{
					var internalDef = parameter.Definition as InternalDefinition;

					var requestNonUndef = new TestGetValueRequest { RequestDataType = AttributeDataType.Text };
					if (parameter.StorageType == StorageType.Double)
					{
						requestNonUndef = new TestGetValueRequest { RequestDataType = AttributeDataType.Decimal, RequestUnitType = UnitTypes.Millimeter };
					}

					// The Nothing request reads the value without asking for a type or unit; the
					// AThing request below asks for text or for millimetres, as chosen above.
					var valNoUnitConvert = RevitUtils.GetElementPropertyValue(data.Document, parameter, Maybe<IGetElementValueRequestType>.Nothing);
					var valWithUnitConvert = RevitUtils.GetElementPropertyValue(data.Document, parameter, Maybe.AThing<IGetElementValueRequestType>(requestNonUndef));

					var getElementPropertyValueText = $"GetElementPropertyValue: (undefined): {$"'{valNoUnitConvert.Value}'",-35} ({valNoUnitConvert.UnitType}), (mm): {$"'{valWithUnitConvert.Value}'",-35} ({valWithUnitConvert.UnitType})";
					var paramValueText = GetParameterValue(parameter);
					var otherInfo = $"IsReadOnly: {parameter.IsReadOnly,-5} StorageType: {parameter.StorageType,-9} ParamType: {parameter.Definition.ParameterType,-8}";
					string paramText;
					// The origin checks run in order: a built-in id wins, then a shared GUID, and
					// anything else is reported as a non-shared project parameter.
					if (internalDef.BuiltInParameter != BuiltInParameter.INVALID)
					{
						paramText = $" BuiltInParameter.{internalDef.BuiltInParameter}";
					}
					else if (parameter.IsShared)
					{
						paramText = $" Shared parameter: GUID: {parameter.GUID}";
					}
					else
					{
						paramText = " Project parameter (not shared)";
					}

					var output = $"{internalDef.Name,-25} {paramValueText} {otherInfo} {getElementPropertyValueText} {paramText}";
					Output(output);
				}
			}
		}

		/// <summary>
		/// Uses the accessor that matches StorageType and places it beside AsValueString in
		/// fixed-width columns. For example, an integer parameter holding 3 gives "AsInteger():"
		/// and "'3'". A storage type outside the five handled cases throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string GetParameterValue(Parameter parameter)
		{
			var valueString = string.Empty;
			var useFuncText = string.Empty;
			switch (parameter.StorageType)
			{
				case StorageType.None:
					useFuncText = "StorageType.None??";
					valueString = "<??>";
					break;
				case StorageType.Integer:
					useFuncText = "AsInteger():";
					valueString = $"'{parameter.AsInteger()}'";
					break;
				case StorageType.Double:
					useFuncText = "AsDouble():";
					valueString = $"'{parameter.AsDouble()}'";
					break;
				case StorageType.String:
					useFuncText = "AsString():";
					valueString = "'" + parameter.AsString() + "'";
					break;
				case StorageType.ElementId:
					useFuncText = "AsElementId():";
					valueString = $"'{parameter.AsElementId()}'";
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return $"ValueString: {$"'{parameter.AsValueString()}'",-35} {useFuncText,-14} {valueString,-20}";
		}

		/// <summary>
		/// Output, OutputHeader1 and OutputHeader2 all write the same way, so headers carry no
		/// extra marking in the output.
		/// </summary>
		private void Output(string msg)
		{
			System.Diagnostics.Debug.WriteLine(msg);
		}

		private void OutputHeader1(string msg)
		{
			System.Diagnostics.Debug.WriteLine(msg);
		}

		private void OutputHeader2(string msg)
		{
			System.Diagnostics.Debug.WriteLine(msg);
		}

		/// <summary>
		/// Minimal request passed to the value readers; Precision is never set here, so it stays
		/// null.
		/// </summary>
		private class TestGetValueRequest : IGetElementValueRequestType
		{
			public AttributeDataType RequestDataType { get; set; }
			public UnitTypes RequestUnitType { get; set; }
			public int? Precision { get; set; }
		}
	}
}
