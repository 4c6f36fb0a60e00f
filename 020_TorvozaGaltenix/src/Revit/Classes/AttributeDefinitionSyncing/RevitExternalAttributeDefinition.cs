/*
 * Describes one Revit parameter as an external attribute definition, identified either by a
 * built-in parameter or by a name string. That identity is used to read a Parameter from an
 * element or to build an equality filter for instances of a category. Built-in identities get the
 * string id "BuiltInParameter." followed by the enum name, and their labels come from Revit's
 * localized LabelUtils. Definitions created from a name leave the built-in field at INVALID or its
 * default, which sends both lookups down the by-name path.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
  public class RevitExternalAttributeDefinition : ExternalAttributeDefinitionCommon
  {
    /// <summary>
    /// Both INVALID and default(BuiltInParameter) mean "no built-in parameter", and both lookups
    /// below check for each value.
    /// </summary>
    private readonly BuiltInParameter builtInParameter;

    /// <summary>
    /// The definition name serves as both id and label, and the group label comes from the
    /// definition's ParameterGroup.
    /// </summary>
    public RevitExternalAttributeDefinition(Definition definition) : base(definition.Name, definition.Name, LabelUtils.GetLabelFor(definition.ParameterGroup))
    {
      builtInParameter = BuiltInParameter.INVALID;
    }

    /// <summary>
    /// The suffix only changes the label, so the result is the built-in label followed by "
    /// [suffix]". The id is the same as in the overload without a suffix.
    /// </summary>
    public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, string suffix, bool isReadOnly)
      : base(string.Concat("BuiltInParameter.", builtInParameter),
        string.Concat(LabelUtils.GetLabelFor(builtInParameter), " [", suffix, "]"), LabelUtils.GetLabelFor(parameterGroup))
    {
      this.builtInParameter = builtInParameter;
      IsReadOnly = isReadOnly;
    }

    public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, bool isReadOnly)
      : base(string.Concat("BuiltInParameter.", builtInParameter), LabelUtils.GetLabelFor(builtInParameter), LabelUtils.GetLabelFor(parameterGroup))
    {
      this.builtInParameter = builtInParameter;
      IsReadOnly = isReadOnly;
    }

    /// <summary>
    /// Custom Parameter
    /// </summary>
    /// <param name="stringId">stringId as Label</param>
    public RevitExternalAttributeDefinition(string stringId, BuiltInParameterGroup parameterGroup, bool isReadOnly) : base(stringId, stringId, LabelUtils.GetLabelFor(parameterGroup))
    {

      // builtInParameter stays at its default here, so GetParameterFrom and the filter look the
      // parameter up by StringId.
      IsReadOnly = isReadOnly;
    }


    public BuiltInParameter BuiltInParameter
    {
      get { return builtInParameter; }
    }

    public Parameter GetParameterFrom(Element element)
    {
      try
      {
        // If Revit throws InvalidObjectException while the parameter is read, the result is null,
        // the same as a missing parameter.
        return builtInParameter != BuiltInParameter.INVALID && builtInParameter != default(BuiltInParameter)
          ? element.get_Parameter(builtInParameter)
          : RevitUtils.GetParameter(element, StringId);
      }
      catch (InvalidObjectException)
      {
        return null;
      }
    }

    public ElementFilter GetEqualsInstancePropertyFilter(Document currentDocument, Category category, object filterValue, AttributeStorageType storageType)
    {
      if (category == null) throw new ArgumentNullException("category");
      if (filterValue == null) throw new ArgumentNullException("filterValue");

      var categoryFilter = new ElementCategoryFilter(category.Id);

      var col = new FilteredElementCollector(currentDocument);
      // The first non-type element of the category is a sample used to find the parameter and its
      // storage type. If the category has no instances, null is returned instead of a filter.
      var exampleElem = col.WherePasses(categoryFilter).WhereElementIsNotElementType().FirstElement();

      if (exampleElem == null) return null;
      ElementId parameterId;
      Parameter parameter;
      if (builtInParameter != BuiltInParameter.INVALID && builtInParameter != default(BuiltInParameter))
      {
        parameterId = new ElementId(builtInParameter);
        parameter = exampleElem.get_Parameter(builtInParameter);
        if (parameter == null) return null;
      }
      else
      {
        // The category is wrapped into a one-element sequence, and the first instance parameter
        // definition whose name equals StringId is used.
        var definition = RevitUtils.GetInstanceParameterDefinitions(Enumerable.Empty<Category>().DefaultIfEmpty(category), currentDocument)
        .FirstOrDefault(p =>
          p.Name == StringId);
        if (definition == null) return null;
        parameter = exampleElem.get_Parameter(definition);
        if (parameter == null) return null;
        parameterId = parameter.Id;
      }


      var provider = new ParameterValueProvider(parameterId);

      FilterRule rule;
      // The rule kind follows the sample parameter's StorageType, not the storageType argument.
      // Doubles match within 0.000001, so 2.0000004 equals 2.0. Strings compare
      // case-insensitively, and any other storage type throws.
      switch (parameter.StorageType)
      {
        case StorageType.Double:
          rule = new FilterDoubleRule(provider, new FilterNumericEquals(), Convert.ToDouble(filterValue), 0.000001);
          break;
        case StorageType.Integer:
          rule = new FilterIntegerRule(provider, new FilterNumericEquals(), Convert.ToInt32(filterValue));
          break;
        case StorageType.String:
          rule = new FilterStringRule(provider, new FilterStringEquals(), Convert.ToString(filterValue), false);
          break;
        default:
          throw new ApplicationException("The type of the key parameter in Revit is not supported: " +
                                         parameter.StorageType);
      }

      // The filter tests only the parameter value. The category filter above serves only to pick
      // the sample element.
      return new ElementParameterFilter(rule);
    }
  }
}
