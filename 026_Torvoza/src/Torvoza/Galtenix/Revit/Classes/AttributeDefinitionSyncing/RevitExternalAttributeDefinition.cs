/*
 * Describes one Revit parameter as an external attribute and resolves it on elements. Each
 * instance is built from one of three sources: a Definition (a shared or project parameter, keyed
 * by its name), a BuiltInParameter (keyed as "BuiltInParameter." plus the enum name), or a bare
 * string id. Later methods test the BuiltInParameter property to choose between a lookup by enum
 * and a lookup by name. GetParameterFrom reads that parameter off a given element.
 * GetEqualsInstancePropertyFilter turns the same parameter into a Revit element filter that
 * matches instances whose value equals a given value.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.RevitServices;
using Integration.Concepts.Configurations;
using Infrastructure.Syntax;
using Integration.Concepts;
using Autodesk.Revit.DB.ExtensibleStorage;
using Infrastructure;
using Autodesk.Revit.Exceptions;
using Infrastructure.Units;
using Utils = Torvoza.Galtenix.Revit.RevitServices.RevitUtils;
using ArgumentNullException = System.ArgumentNullException;
using ApplicationException = System.ApplicationException;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class RevitExternalAttributeDefinition : ExternalAttributeDefinitionCommon
    {
        /// <summary>
        /// The parameter name serves as both id and display name, and BuiltInParameter is set to
        /// INVALID so that lookups go by name.
        /// </summary>
        public RevitExternalAttributeDefinition(Definition definition)
            : base(definition.Name, definition.Name, LabelUtils.GetLabelFor(definition.ParameterGroup))
        {
            this.BuiltInParameter = BuiltInParameter.INVALID;
        }

        /// <summary>
        /// The suffix is added to the display name in brackets while the id stays the same as in
        /// the form without a suffix; for example, label "Area" with suffix "Type" gives "Area
        /// [Type]".
        /// </summary>
        public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, string suffix, bool isReadOnly)
            : base("BuiltInParameter." + builtInParameter.ToString(), LabelUtils.GetLabelFor(builtInParameter) + " [" + suffix+"]", LabelUtils.GetLabelFor(parameterGroup))
        {
            this.BuiltInParameter = builtInParameter;
            this.IsReadOnly = isReadOnly;
        }

        public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, bool isReadOnly)
            : base("BuiltInParameter." + builtInParameter.ToString(), LabelUtils.GetLabelFor(builtInParameter), LabelUtils.GetLabelFor(parameterGroup))
        {
            this.BuiltInParameter = builtInParameter;
            this.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Leaves IsReadOnly at its default (false), as the Definition form does; a parameter the
        /// model refuses to write still fails when it is set.
        /// </summary>
        public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup)
            : this(builtInParameter, parameterGroup, false)
        {
        }

        /// <summary>
        /// BuiltInParameter is never assigned here, so it keeps the enum default of 0. That is why
        /// the lookups test for 0 as well as INVALID before falling back to StringId.
        /// </summary>
        public RevitExternalAttributeDefinition(string stringId, BuiltInParameterGroup parameterGroup, bool isReadOnly)
            : base(stringId, stringId, LabelUtils.GetLabelFor(parameterGroup))
        {
            this.IsReadOnly = isReadOnly;
        }

        public BuiltInParameter BuiltInParameter { get; }

        public Parameter GetParameterFrom(Element element)
        {
            try
            {
                Parameter parameter;

                if (BuiltInParameter != BuiltInParameter.INVALID && BuiltInParameter != 0)
                {
                    parameter = element.get_Parameter(this.BuiltInParameter);
                }
                else
                {
                    // look for shared paramters and custom attributes
                    parameter =  element.GetParameter(StringId);
                }

                return parameter;
            }
            catch (InvalidObjectException)
            {
                // Suppresses the exception given by the unexpected "BuiltInParameter=0" for family types parameters
                return null;
            }
        }

        public ElementFilter GetEqualsInstancePropertyFilter(Document currentDocument, Category category, object filterValue, AttributeStorageType storageType)
        {
            if (category == null)
            {
                throw new ArgumentNullException(nameof(category));
            }
            if (filterValue == null)
            {
                throw new ArgumentNullException(nameof(filterValue));
            }
            ElementId parameterId;
            var categoryFilter = new ElementCategoryFilter(category.Id);
            var coll = new FilteredElementCollector(currentDocument);

            // Only the first placed instance of the category is fetched, to learn the parameter's
            // id and storage type. A category with no instances therefore yields null rather than
            // a filter.
            var element= coll.WherePasses(categoryFilter).WhereElementIsNotElementType().FirstElement();
            if (element == null)
            {
                return null;
            }

            Parameter parameter;
            if (BuiltInParameter != BuiltInParameter.INVALID && BuiltInParameter != 0)
            {
                parameterId = new ElementId(BuiltInParameter);
                parameter = element.get_Parameter(BuiltInParameter);
                if (parameter == null)
                {
                    return null;
                }
            }
            else
            {
                // DefaultIfEmpty on an empty sequence yields a one-item sequence holding just this
                // category. The first instance parameter definition whose name equals StringId is
                // then taken.
                Definition parameterDefinition = RevitUtils.GetInstanceParameterDefinitions(Enumerable.Empty<Category>().DefaultIfEmpty(category), currentDocument).FirstOrDefault(p => p.Name == StringId);
                if (parameterDefinition == null)
                {
                    return null;
                }
                
                parameter = element.get_Parameter(parameterDefinition);
                if (parameter == null)
                {
                    return null;
                }

                // For name-based parameters the filter needs the id of the parameter itself, which
                // is taken from the resolved Parameter.
                parameterId = parameter.Id;
            }

            ParameterValueProvider parameterValueProvider = new ParameterValueProvider(parameterId);

            FilterRule filterRule;
            // The rule type follows the parameter's storage type, and filterValue is converted to
            // match. A value Convert cannot handle, such as "abc" for a Double, throws from
            // Convert, and ElementId or other storage types throw ApplicationException.
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    // Equality allows a tolerance of 0.000001, so 2.5 matches a stored 2.5000004
                    // but not 2.50001.
                    filterRule = new FilterDoubleRule(parameterValueProvider, new FilterNumericEquals(), Convert.ToDouble(filterValue), 0.000001);
                    break;
                case StorageType.Integer:
                    filterRule = new FilterIntegerRule(parameterValueProvider, new FilterNumericEquals(), Convert.ToInt32(filterValue));
                    break;
                case StorageType.String:
                    // The last argument turns off case sensitivity, so "Office" matches "office".
                    filterRule = new FilterStringRule(parameterValueProvider, new FilterStringEquals(), Convert.ToString(filterValue), false);
                    break;
                default:
                    throw new ApplicationException(string.Format("The type of the key parameter in Revit is not supported: {0}", parameter.StorageType));
            }
            return new ElementParameterFilter(filterRule);
        }
    }
}
