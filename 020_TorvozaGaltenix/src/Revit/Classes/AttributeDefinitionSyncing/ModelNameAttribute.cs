/*
 * Defines the attribute that reads and writes a model name kept in a text shared parameter on a
 * Revit document's project information. It also holds static helpers that use this attribute to
 * decide whether a model name must be set and whether a galteNix item belongs to a different
 * model. Both value accessors accept either the ProjectInfo itself or any element, which is
 * redirected to its document's project information.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.ViewModel;
using static Torvoza.Galtenix.Language.Language;

// ReSharper disable LocalizableElement

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing {
	public class ModelNameAttribute : AbstractCustomAttributeDefinition {
		public const string MODEL_NAME_PARAM = "model_name_galtenix";

		public ModelNameAttribute()
			: base(MODEL_NAME_PARAM, GetLang("LANG_MODEL_NAME_GALTENIX"), GetLang("LANG_MODEL_INFORMATION"), true) {
		}

		/// <summary>
		/// Returns an empty ElementValue when the object is not an element, has no document, or the
		/// project information lacks the parameter.
		/// </summary>
		public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
			ProjectInfo revitObj;
			if (!(fromObject is ProjectInfo)) {
				var element = fromObject as Element;
				if (element?.Document == null)
					return new ElementValue();
				revitObj = element.Document.ProjectInformation;
			}
			else
				revitObj = (ProjectInfo)fromObject;

			var modelNameParameter = RevitUtils.GetParameter(revitObj, MODEL_NAME_PARAM);
			return modelNameParameter != null ? new ElementValue(modelNameParameter.AsString()) : new ElementValue();
		}

		public override bool SetValueTo(object toObject, ElementValue value) {
			ProjectInfo revitObj;
			if (!(toObject is ProjectInfo)) {
				var element = toObject as Element;
				if (element?.Document == null)
					return false;
				revitObj = element.Document.ProjectInformation;
			}
			else
				revitObj = (ProjectInfo)toObject;

			// The parameter is created before the lookup so that writing works on documents that
			// never had it; if it still cannot be found, false is returned.
			CreateSharedParameter(revitObj.Document);

			var modelNameParameter = RevitUtils.GetParameter(revitObj, MODEL_NAME_PARAM);
			if (modelNameParameter == null)
				return false;

			modelNameParameter.Set(value.Value.ToString());
			return true;
		}

		public static void CreateSharedParameter(Document doc) {
			var newParam = new RevitUtils.SharedParameterInfo {name = MODEL_NAME_PARAM, type = ParameterType.Text};
			const BuiltInCategory categoryForParam = BuiltInCategory.OST_ProjectInformation;
			var category = doc.Settings.Categories.get_Item(categoryForParam);
			RevitUtils.CreateInstanceSharedParameters(new[] {newParam}, category, doc);
		}

		/// <summary>
		/// Returns false when the configuration has no element for the parameter, true when such an
		/// element has no external definition bound, and otherwise true only if the current model
		/// name is null or empty.
		/// </summary>
		public static bool CheckMustSetModelName(IRevitCommandData data, AttributeConfiguration config) {
			var elementWithParam = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == MODEL_NAME_PARAM);
			if (elementWithParam == null)
				return false;

			if (elementWithParam.ExternalAttributeDefinition == null)
				return true;

			var modelNameElementValue = ((ModelNameAttribute)elementWithParam.ExternalAttributeDefinition).GetValueFrom(data.Document.ProjectInformation);
			var modelName = (string)modelNameElementValue.Value;
			return string.IsNullOrEmpty(modelName);
		}

		public static LinkRoomViewModelBase.ModelFilterInfo CheckForModelRestriction(IRevitCommandData data, IAttributeConfiguration config) {
			var spatialElementEntryFormView20ViewModel = new ModelNameFilterConstructor(config, data);
			var spatialElementEntryFormView30ViewModel = new ModelNameFilterConstructorForRoom(spatialElementEntryFormView20ViewModel);
			return spatialElementEntryFormView30ViewModel.CreateModelNameFilter();
		}

		/// <summary>
		/// Returns false when no model filter is configured. Otherwise the document's model name is
		/// compared with the item's value for the filter's database attribute, and an item with no
		/// value counts as different: model "A" against null gives true. Exceptions from building
		/// the filter propagate.
		/// </summary>
		public static bool IsInDifferentModelSegment(IRevitCommandData data, IAttributeConfiguration config, IParametricItem galteNixItem) {
			if (galteNixItem == null)
				throw new System.ArgumentNullException(nameof(galteNixItem));
			var modelNameFilter = CheckForModelRestriction(data, config);
			if (!modelNameFilter.IsSet)
				return false;
			var modelNameAttrDefinition = new ModelNameAttribute();
			var modelName = modelNameAttrDefinition.GetValueFrom(data.Document.ProjectInformation)?.StringValue ?? string.Empty;
			var roomModelName = (string)galteNixItem.GetValue(modelNameFilter.DbAttributeDefinition);
			return modelName != roomModelName;
		}
	}
}
