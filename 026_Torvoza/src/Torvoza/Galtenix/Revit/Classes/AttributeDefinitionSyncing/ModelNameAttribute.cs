/*
 * Reads and writes a model name stored as a text shared parameter on a Revit document's project
 * information. It also uses that name to decide whether the current model still needs a name and
 * whether a database item belongs to another model. Value access accepts the project information
 * itself or any element; for an element, its document's project information is used. The static
 * helpers read the attribute configuration. One finds the model name entry by parameter name; the
 * others build a room model filter through ModelNameFilterConstructor and
 * ModelNameFilterConstructorForRoom, then compare the current name with the item's stored value.
 */
using System;
using Integration.Concepts.Configurations;
using Autodesk.Revit.DB;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Languages;
using Torvoza.Galtenix.ViewModel;
using Integration.Concepts;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    using Language = Languages.Language;


    /// <summary>
    /// Model name attribute definition
    /// </summary>
    public class ModelNameAttribute : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// This name is both the Revit shared parameter name and the external attribute id that
        /// configuration lookups search for.
        /// </summary>
        public const string MODEL_NAME_PARAM = "model_name_galtenix";

        /// <summary>
        /// Construictor
        /// </summary>
        public ModelNameAttribute()
            : base(MODEL_NAME_PARAM, Language.GetLang("LANG_MODEL_NAME_GALTENIX"), Language.GetLang("LANG_MODEL_INFORMATION"), true)
        {
        }

        /// <summary>
        /// Gets the value from the object
        /// </summary>
        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {

            ProjectInfo projectInfo;
            // Any other element is redirected to its document's project information, so every
            // element of one document yields the same model name. An element without a document
            // gives a null value.
            if(!(fromObject is ProjectInfo))
            {
                var elem = fromObject as Element;
                if (elem == null || elem.Document == null)
                {
                    return new ElementValue(null);
                }
                projectInfo = elem.Document.ProjectInformation;
            }else
            {
                projectInfo = fromObject as ProjectInfo;
            }
            // When the parameter does not exist on the project information, the result is also a
            // null value.
            var modelName = projectInfo.GetParameter(MODEL_NAME_PARAM);
            if(modelName != null)
            {
                return new ElementValue(modelName.AsString());
            }


            return new ElementValue(null);
        }

        /// <summary>
        /// Sets the value to the object
        /// </summary>
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            ProjectInfo projectInfo;
            if (!(toObject is ProjectInfo))
            {
                var elem = toObject as Element;
                if (elem?.Document == null)
                {
                    return false;
                }
                projectInfo = elem.Document.ProjectInformation;
            }
            else
            {
                projectInfo = toObject as ProjectInfo;
            }

            // The parameter is created before the lookup so that a write on a document without it
            // can still succeed. False is returned only if the parameter still cannot be found
            // afterwards.
            CreateSharedParameter(projectInfo.Document);

            var modelName = projectInfo.GetParameter(MODEL_NAME_PARAM);

            if(modelName == null)
            {
                return false;
            }

            modelName.Set(value.StringValue);
            return true;
        }


        public static void CreateSharedParameter(Document doc)
        {
            var modelNameParameterInfo = new RevitUtils.SharedParameterInfo()
            {
                name = MODEL_NAME_PARAM,
                type = ParameterType.Text
            };

            // Binds the text parameter as an instance parameter of the project information
            // category in this document.
            var projectInfoInCat = doc.Settings.Categories[BuiltInCategory.OST_ProjectInformation];
            RevitUtils.CreateInstanceSharedParameters(new[] { modelNameParameterInfo }, projectInfoInCat, doc);
        }

        public static bool CheckMustSetModelName(IRevitCommandData data, AttributeConfiguration config) {

            // Returns false when the configuration has no model name entry. Returns true when the
            // entry has no external definition or the current name is null or empty. A definition
            // of another type makes the cast below throw.
            var modelNameElement =
               config.Elements.FirstOrDefault(e => e.ExternalAttributeId == ModelNameAttribute.MODEL_NAME_PARAM);

            if (modelNameElement == null) {
                return false;
            }else if(modelNameElement.ExternalAttributeDefinition == null)
            {
                return true;
            }

            var modelName = (string)((ModelNameAttribute)modelNameElement.ExternalAttributeDefinition).GetValueFrom(data.Document.ProjectInformation).Value;

            if (string.IsNullOrEmpty(modelName))
            {
                return true;
            }

            return false;
        }
        public static LinkRoomViewModelBase.ModelFilterInfo CheckForModelRestriction(IRevitCommandData data, IAttributeConfiguration config)
        {
            var defaultliConstructor = new ModelNameFilterConstructor(config, data);
            var constructor = new ModelNameFilterConstructorForRoom(defaultliConstructor);

            return constructor.CreateModelNameFilter(true);
        }

        public static bool IsInDifferentModelSegment(IRevitCommandData data, IAttributeConfiguration config, IParametricItem galteNixItem)
        {
            if (galteNixItem == null) { throw new ArgumentNullException("galteNixItem"); }

            // The core throws when a model name entry is configured but the current name is empty.
            // When the returned info is not set, no model restriction applies and the item counts
            // as being in the same segment.
            var editModelName = CheckForModelRestriction(data, config);

            if (!editModelName.IsSet) { return false; }

            var modelAttributeGetter = new ModelNameAttribute();

            // A null current value becomes an empty string before the comparison. Example: current
            // "North" with stored "South" gives true; equal names give false.
            var currentModelName = modelAttributeGetter.GetValueFrom(data.Document.ProjectInformation)?.StringValue ?? string.Empty;
            var dbModelName = (string)galteNixItem.GetValue(editModelName.DbAttributeDefinition);

            return (currentModelName != dbModelName);
        }




    }



}
