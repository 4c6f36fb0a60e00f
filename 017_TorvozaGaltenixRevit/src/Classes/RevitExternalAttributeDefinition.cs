/*
 * Describes one attribute backed by a Revit parameter, identified either by a built-in parameter
 * or by a parameter name, and fetches that parameter from an element.
 */
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
	class RevitExternalAttributeDefinition : ExternalAttributeDefinitionCommon
	{
		/// <summary>
		/// INVALID marks a definition looked up by name; any other value makes GetParameterFrom
		/// look the parameter up by its built-in id.
		/// </summary>
		private readonly BuiltInParameter builtInParameter;
		/// <summary>
		/// For a shared or project parameter, the name serves as both the id and the label.
		/// </summary>
		public RevitExternalAttributeDefinition(Definition definition)
        {
	        StringId = definition.Name;
	        Label = definition.Name;
	        GroupLabel = LabelUtils.GetLabelFor(definition.ParameterGroup);
			// If built-in param then StringId is built-in param name i.e. BuiltInParameter.DOOR_THICKNESS.ToString()
			builtInParameter = BuiltInParameter.INVALID;
        }

		/// <summary>
		/// The StringId becomes, for example, "BuiltInParameter.ALL_MODEL_MARK", while the label is
		/// Revit's localized name for the parameter.
		/// </summary>
		public RevitExternalAttributeDefinition(BuiltInParameter builtInParameter, BuiltInParameterGroup parameterGroup, bool isReadOnly)
		{
				// Use prefix BuiltInParameter to exclude property written from outside world
				StringId = "BuiltInParameter." + builtInParameter;
                Label = LabelUtils.GetLabelFor(builtInParameter);
				GroupLabel = LabelUtils.GetLabelFor(parameterGroup);
				this.builtInParameter = builtInParameter;
				IsReadOnly = isReadOnly;
		}

		public RevitExternalAttributeDefinition(string stringId, BuiltInParameterGroup parameterGroup, bool isReadOnly)
		{
			StringId = stringId;
			Label = stringId;
			builtInParameter = BuiltInParameter.INVALID;
			GroupLabel = LabelUtils.GetLabelFor(parameterGroup);
			IsReadOnly = isReadOnly;
		}

		public BuiltInParameter BuiltInParameter
		{
			get { return builtInParameter; }
		}

		public override string LabelToolTipHint { get { return Label; } }

		/// <summary>
		/// Returns null instead of throwing when Revit raises InvalidObjectException for the
		/// element.
		/// </summary>
		public Parameter GetParameterFrom(Element element)
		{
		    try
            {
                if (builtInParameter != BuiltInParameter.INVALID)
                {
                    return element.get_Parameter(builtInParameter);
                }

                return element.get_Parameter(StringId);
		    }
		    catch (InvalidObjectException)
		    {
		        return null;
		    }
		}
	}
}
