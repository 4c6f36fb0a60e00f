/*
 * Builds a database filter that limits galteNix items to the current model's name, using the
 * configuration element mapped to the model name parameter. Document access goes only through the
 * two delegates passed in.
 */
using System.Linq;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Components.Loading;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing {
	public class ModelNameFilterConstructorCore : ICanCreateModelNameFilter {
		private readonly IAttributeConfiguration config;
		private readonly CreateModelNameSharedParameter createModelNameSharedParameter;
		private readonly GetModelNameValue getModelNameValue;

		public ModelNameFilterConstructorCore(IAttributeConfiguration config,
			CreateModelNameSharedParameter createModelNameSharedParameter, GetModelNameValue getModelNameValue) {
			this.config = config;
			this.createModelNameSharedParameter = createModelNameSharedParameter;
			this.getModelNameValue = getModelNameValue;
		}

		public Maybe<ModelNameFilterDefinition> CreateModelNameFilter() {
			if (config == null)
				return Maybe<ModelNameFilterDefinition>.Nothing;

			// An element whose external definition is not a ModelNameAttribute is found by
			// parameter id instead; the shared parameter is then created and the element looked up
			// again.
			var configElement = config.Elements.FirstOrDefault(e => e.ExternalAttributeDefinition is ModelNameAttribute);
			if (configElement == null) {
				configElement = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
				if (configElement != null) {
					createModelNameSharedParameter();
					configElement = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
				}
			}
			// Once an element is found, every check below throws rather than returning Nothing: a
			// wrong external definition, an empty model name, or a galteNix attribute that is not
			// a DbAttributeDefinition.
			if (configElement != null) {
				var modelNameAttribute = configElement.ExternalAttributeDefinition as ModelNameAttribute;
				if (modelNameAttribute == null)
					throw new GaltenixException("The model parameter count not be found");

				var modelName = getModelNameValue(modelNameAttribute);
				if (string.IsNullOrEmpty(modelName))
					throw new ModelNameNotSetException();

				var dbAttributeDefinition = configElement.GaltenixAttributeDefinition as DbAttributeDefinition;
				if (dbAttributeDefinition == null)
					throw new GaltenixException(
						"The galteNix attribute set for model name is not a valid galteNix property to use for this value. Please change your configuration.");

				// The filter matches the model name or no value, so with model name "A" items
				// holding "A" or null pass and items holding "B" do not.
				var modelNameFilter = Infrastructure.Syntax.Maybe.AThing(new ModelNameFilterDefinition {
					ModelFilter =
						new DbFilter(new DbFilterAttribute(dbAttributeDefinition, modelName)).Or(
							new DbFilterAttribute(dbAttributeDefinition, null)),
					GaltenixAttributeLabel = configElement.GaltenixAttributeLabel,
					ModelName = modelName,
					DbAttributeDefinition = dbAttributeDefinition
				});
				return modelNameFilter;
			}
			// No configuration element refers to the model name, so no filter applies.
			return Maybe<ModelNameFilterDefinition>.Nothing;
		}
	}
}
