/*
 * Builds an optional database filter that limits results to one model name, taken from the
 * configured model-name attribute. ModelNameFilterConstructor connects
 * ModelNameFilterConstructorCore to the Revit document through two delegates: one creates the
 * shared parameter and one reads its value from project information. The core returns Nothing when
 * there is no configuration or no matching element. It throws when an element is found but its
 * value or attribute types do not fit. ModelNameFilterConstructorForRoom turns the result into
 * room view-model filter info, falling back to an empty info.
 */
using System.Linq;
using Infrastructure;
using Infrastructure.Syntax;
using Integration.Components.Loading;
using Integration.Concepts;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ViewModel;
using Syntax = Infrastructure.Syntax;
using ORM = Infrastructure.ORM;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    /// <summary>
    /// Depends only on the configuration and two delegates, so every call into the Revit document
    /// goes through whatever the caller supplies.
    /// </summary>
    public class ModelNameFilterConstructorCore : ICanCreateModelNameFilter
    {
        private readonly IAttributeConfiguration config;
        private readonly CreateModelNameSharedParameter createModelNameSharedParameter;
        private readonly GetModelNameValue getModelNameValue;

        public ModelNameFilterConstructorCore(IAttributeConfiguration config, 
            CreateModelNameSharedParameter createModelNameSharedParameter, GetModelNameValue getModelNameValue)
        {
            this.config = config;
            this.createModelNameSharedParameter = createModelNameSharedParameter;
            this.getModelNameValue = getModelNameValue;
        }

        #region ICanCreateModelNameFilter implementation
        public Syntax.Maybe<ModelNameFilterDefinition> CreateModelNameFilter()
        {
            if (config == null)
                return Syntax.Maybe<ModelNameFilterDefinition>.Nothing;
            // The first choice is an element whose external definition is already a
            // ModelNameAttribute.
            var element = config.Elements.FirstOrDefault(e => e.ExternalAttributeDefinition is ModelNameAttribute);
            if (element == null)
            {
                // As a fallback, the element is matched by its external id; after the shared
                // parameter is created, the lookup is repeated so the element reflects whatever
                // the creation changed.
                element = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == "model_name_galtenix");
                if (element != null)
                {
                    createModelNameSharedParameter();
                    element = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == "model_name_galtenix");
                }
            }
            if (element != null)
            {
                var externalAttributeDefinition = element.ExternalAttributeDefinition as ModelNameAttribute;
                // If the re-fetched element still lacks a ModelNameAttribute, the method throws
                // instead of returning Nothing.
                if (externalAttributeDefinition == null)
                    throw new GaltenixException("The model parameter count not be found");
                var value = getModelNameValue(externalAttributeDefinition);
                // A null or empty model name is an error rather than a reason to skip filtering.
                if (string.IsNullOrEmpty(value))
                    throw new ModelNameNotSetException();
                var attributeDefinition = element.GaltenixAttributeDefinition as ORM.Attribute.DbAttributeDefinition;
                if (attributeDefinition == null)
                    throw new GaltenixException("The galteNix attribute set for model name is not a valid galteNix property to use for this value. Please change your configuration.");
                // The filter keeps rows whose attribute equals the model name or is null. For
                // model "A", rows tagged "A" and untagged rows are kept, while rows tagged "B" are
                // dropped.
                return Syntax.Maybe.AThing(new ModelNameFilterDefinition
                {
                    ModelFilter = new ORM.DbFilter(new ORM.Attribute.DbFilterAttribute(attributeDefinition, value)).Or(new ORM.Attribute.DbFilterAttribute(attributeDefinition, null)),
                    GaltenixAttributeLabel = element.GaltenixAttributeLabel,
                    ModelName = value,
                    DbAttributeDefinition = attributeDefinition
                });
            }
            return Syntax.Maybe<ModelNameFilterDefinition>.Nothing;
        }
        #endregion

    }

    public class ModelNameFilterConstructor : ICanCreateModelNameFilter
    {
        private readonly IRevitCommandData commandData;
        private readonly ModelNameFilterConstructorCore core;

        public ModelNameFilterConstructor(IAttributeConfiguration config, IRevitCommandData commandData)
        {
            // Passes its own private methods as delegates. commandData is assigned afterwards,
            // which works because the delegates run only inside CreateModelNameFilter.
            core = new ModelNameFilterConstructorCore(config, 
                CreateModelNameSharedParameter,
                GetModelNameValue);
            this.commandData = commandData;
        }

        public Syntax.Maybe<ModelNameFilterDefinition> CreateModelNameFilter()
        {
            return core.CreateModelNameFilter();
        }

        private void CreateModelNameSharedParameter()
        {
            ModelNameAttribute.CreateSharedParameter(commandData.Document);
        }

        private string GetModelNameValue(ModelNameAttribute modelNameAttribute)
        {
            // Reads the parameter from the document's ProjectInformation element. The cast throws
            // if the stored value is not a string.
            return (string)modelNameAttribute.GetValueFrom(commandData.Document.ProjectInformation).Value;
        }

    }

    public class ModelNameFilterConstructorForRoom
    {
        private readonly ICanCreateModelNameFilter commonLogic;

        public ModelNameFilterConstructorForRoom(ICanCreateModelNameFilter commonLogic)
        {
            this.commonLogic = commonLogic;
        }

        public LinkRoomViewModelBase.ModelFilterInfo CreateModelNameFilter()
        {
            // A found definition becomes a visible extra filter whose localized text is formatted
            // with the attribute label and model name. Nothing yields a default ModelFilterInfo.
            return commonLogic.CreateModelNameFilter().Take(definition => new LinkRoomViewModelBase.ModelFilterInfo
            {
                ModelFilter = definition.ModelFilter,
                ExtraFilterVisibility = System.Windows.Visibility.Visible,
                ExtraFilterText = Language.Language.GetLang("LANG_MODEL_FILTER").FormatWith(definition.GaltenixAttributeLabel,
                    definition.ModelName),
                DbAttributeDefinition = definition.DbAttributeDefinition
            })
            .Else(() => new LinkRoomViewModelBase.ModelFilterInfo());
        }
    }

    public class ModelNameNotSetException : GaltenixException
    {
        /// <summary>
        /// The message is looked up in the localized language table each time the exception is
        /// constructed.
        /// </summary>
        public ModelNameNotSetException() : base(Language.Language.GetLang("LANG_THE_CURRENT_CONFIGURATION_REQUIRES_A_MODEL_NAME_TO_BE_SET"))
        {
        }
    }
}
