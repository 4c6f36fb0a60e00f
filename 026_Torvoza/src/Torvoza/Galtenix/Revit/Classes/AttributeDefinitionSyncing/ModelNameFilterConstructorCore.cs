/*
 * Builds the database filter that limits items to the current model's name. It uses only the
 * configuration and two callbacks, so the document access stays with the caller. The result is
 * Nothing when there is no configuration or no model name entry. When the entry is present but
 * unusable, or the name is empty, an exception is thrown instead.
 */
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Components.Loading;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Infrastructure.ORM.Attribute;
using Frontend.Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class ModelNameFilterConstructorCore : IModelNameFilter
    {
        private readonly IAttributeConfiguration config;
        /// <summary>
        /// Callbacks supplied by the caller: one creates the model name shared parameter, the other
        /// reads the current name for a given attribute.
        /// </summary>
        private readonly CreateModelNameSharedParameter createModelNameSharedParameter;
        private readonly GetModelNameValue getModelNameValue;
        
        public ModelNameFilterConstructorCore(IAttributeConfiguration config, CreateModelNameSharedParameter createModelNameSharedParameter, GetModelNameValue getModelNameValue)
        {
            this.config = config;
            this.createModelNameSharedParameter = createModelNameSharedParameter;
            this.getModelNameValue = getModelNameValue;
        }

        public Maybe<ModelNameFilterDefinition> CreateModelNameFilter(bool allowEmpty)
        {
            //First let's check if config is null because we need handle all cases where a user dont want to Syncing
            if (config == null)
            {
                return Maybe<ModelNameFilterDefinition>.Nothing;
            }
            
            var configurationElements = config.Elements;

            // The preferred match is by definition type. The id lookup is a fallback for an entry
            // whose definition is not a ModelNameAttribute, and only that path triggers parameter
            // creation before the second lookup.
            var modelNameElement = configurationElements.FirstOrDefault(e => e.ExternalAttributeDefinition is ModelNameAttribute);

            if (modelNameElement == null)
            {
                modelNameElement = configurationElements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
                if (modelNameElement != null)
                {
                    createModelNameSharedParameter.Invoke();

                    modelNameElement = configurationElements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);
                }    
            }

            if (modelNameElement == null)
            {
                return Maybe<ModelNameFilterDefinition>.Nothing;
            }


            var modelNameAttribute = modelNameElement.ExternalAttributeDefinition as ModelNameAttribute;

            // Reached when the entry was found by id but its definition is still not a
            // ModelNameAttribute, including a null definition.
            if (modelNameAttribute == null)
            {
                throw new GaltenixException("The model parameter count not be found");
            }

            var modelName = getModelNameValue.Invoke(modelNameAttribute);

            // A configured model name entry makes the name mandatory, so a null or empty name
            // stops here instead of yielding a filter.
            if (string.IsNullOrEmpty(modelName))
            {
                throw new ModelNameNotSetException();
            }

            // The filter compares a database attribute, so the configured galtenix attribute must
            // be a DbAttributeDefinition.
            var dbAttribute = modelNameElement.GaltenixAttributeDefinition as DbAttributeDefinition;

            if (dbAttribute == null)
            {
                throw new GaltenixException(
                        "The galteNix attribute set for model name is not a valid galteNix property to use for this value. Please change your configuration.");
            }

            var modelNameDefinition = new ModelNameFilterDefinition()
            {
                ModelFilter = new DbFilter(new DbFilterAttribute(dbAttribute, (object)modelName)),
                GaltenixAttributeLabel = modelNameElement.GaltenixAttributeLabel,
                ModelName = modelName,
                DbAttributeDefinition = dbAttribute
            };

            // Example: name "North" with allowEmpty combines the "North" condition by Or with a
            // null-value condition, so unnamed items also match; without allowEmpty only "North"
            // matches.
            if (allowEmpty)
            {
                modelNameDefinition.ModelFilter.Or(new DbFilterAttribute(dbAttribute, (object)null));
            }

            return Maybe.AThing(modelNameDefinition);
        }

        public DbFilter GetFilter(bool allowEmpty)
        {
            // Exceptions from CreateModelNameFilter pass through; only the Nothing case becomes
            // DbFilter.Empty.
            return CreateModelNameFilter(allowEmpty).Take(x => x.ModelFilter).Else(() => DbFilter.Empty);
        }
    }
}
