/*
 * Stores a model name in a shared text parameter on the Revit project information element and uses
 * it to build a database filter for items of that model. Reading and writing resolve any element
 * to its document's project information, and writing first creates the shared parameter if needed.
 * The two static checks inspect an attribute configuration. One reports whether a mapped model
 * name still has to be set. The other builds a filter that matches the model name or an unset
 * value, and throws when the name is mapped but empty.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ViewModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using ParameterType = Autodesk.Revit.DB.ParameterType;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ModelNameAttribute : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Serves both as the shared parameter name and as the external attribute id that
        /// configuration elements are matched on.
        /// </summary>
        public const string MODEL_NAME_PARAM = "model_name_galtenix";
        private const string ModelNameParamLabel = "Model Name (galteNix)";

        /// <summary>
        /// Thrown by CheckForModelRestriction when the configuration maps the model name but the
        /// project holds no value for it.
        /// </summary>
        public class ModelNameNotSetException : GaltenixException
        {
            public ModelNameNotSetException() : base(
                "The current configuration requires a model name to be set. Please use options dialog to do this first")
            {
            }
        }

        public ModelNameAttribute()
            : base(MODEL_NAME_PARAM, ModelNameParamLabel, "Model information", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            ProjectInfo pi;
            // An element that is not ProjectInfo is redirected to its document's project
            // information. Anything that is not an element, or has no document, yields null, as
            // does a missing parameter.
            if (!(fromObject is ProjectInfo))
            {
                var element = fromObject as Element;
                if (element == null || element.Document == null) return null;
                pi = element.Document.ProjectInformation;
            }
            else
                pi = (ProjectInfo)fromObject;

            var param = pi.get_Parameter(MODEL_NAME_PARAM);
            if (param != null) return param.AsString();
            
            return null;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            ProjectInfo pi;
            if (!(toObject is ProjectInfo))
            {
                var element = toObject as Element;
                if (element == null || element.Document == null) return false;
                pi = element.Document.ProjectInformation;
            }
            else
                pi = (ProjectInfo)toObject;

            // Makes sure the shared parameter exists before the lookup, so a first write to a
            // project without it can still succeed; false is returned only if the parameter is
            // still absent.
            CreateSharedParameter(pi.Document);

            var param = pi.get_Parameter(MODEL_NAME_PARAM);
            if (param == null) return false;

            param.Set(value.ToString());
            return true;
        }

        public static void CreateSharedParameter(Document doc)
        {
            // Builds one text parameter description and binds it as an instance parameter to the
            // project information category of the given document.
            var parameter = new RevitUtils.SharedParameterInfo
            {
                name = MODEL_NAME_PARAM,
                type = ParameterType.Text
            };

            var category = doc.Settings.Categories[BuiltInCategory.OST_ProjectInformation];

            RevitUtils.CreateInstanceSharedParameters(new[] { parameter }, category, doc);
        }

        public static bool CheckMustSetModelName(IRevitCommandData data, AttributeConfiguration config)
        {
            // Returns false when no configuration element has the model name id, and true when
            // that element has no resolved definition. Otherwise it returns true only if the
            // project's stored name is null or empty.
            var personCountDereivate = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == MODEL_NAME_PARAM);

            if (personCountDereivate == null) return false;

            if (personCountDereivate.ExternalAttributeDefinition == null)
                return true;

            var determinedField = (string)((ModelNameAttribute)personCountDereivate.ExternalAttributeDefinition).GetValueFrom(data.Document.ProjectInformation);

            return string.IsNullOrEmpty(determinedField);
        }

        public static LinkRoomViewModelBase.ModelFilterInfo CheckForModelRestriction(IRevitCommandData data, AttributeConfiguration config)
        {
            // A null configuration, or one without any model name element, yields a default
            // ModelFilterInfo that carries no filter.
            if (config == null)
                return new LinkRoomViewModelBase.ModelFilterInfo();

            var modelNameDefinition =
                config.Elements.FirstOrDefault(e => e.ExternalAttributeDefinition is ModelNameAttribute);

            // When no element holds a ModelNameAttribute definition, an element matched only by id
            // triggers creation of the shared parameter, and the lookup by id is then repeated.
            if (modelNameDefinition == null)
            {
                //Try again - was the shared parameter loaded?
                modelNameDefinition = config.Elements.FirstOrDefault(e => e.ExternalAttributeId == MODEL_NAME_PARAM);

                if (modelNameDefinition != null)
                {
                    //Try loading the parameter
                    CreateSharedParameter(data.Document);

                    modelNameDefinition =
                        config.Elements.FirstOrDefault(e => e.ExternalAttributeId == MODEL_NAME_PARAM);
                }
            }

            if (modelNameDefinition != null)
            {
                var modelNameAttribute = modelNameDefinition.ExternalAttributeDefinition as ModelNameAttribute;
                // An element found by id whose definition is not a ModelNameAttribute cannot be
                // read here, so the method throws.
                if (modelNameAttribute == null)
                    throw new GaltenixException("The model parameter count not be found");

                var determinedField = (string)modelNameAttribute.GetValueFrom(data.Document.ProjectInformation);

                if (string.IsNullOrEmpty(determinedField))
                    throw new ModelNameNotSetException();

                // The filter matches items whose database attribute equals the model name or is
                // null. For a model named A, the displayed text reads "Model filter: <label> = A
                // or not set".
                var info = new LinkRoomViewModelBase.ModelFilterInfo
                {
                    ModelFilter =
                        new DbFilter(
                            new DbFilterAttribute(modelNameDefinition.GaltenixAttributeDefinition,
                                determinedField)).Or(
                                    new DbFilterAttribute(modelNameDefinition.GaltenixAttributeDefinition,
                                        null)),
                    ExtraFilterVisibility = Visibility.Visible,
                    ExtraFilterText = string.Format("Model filter: {0} = {1} or not set",
                        modelNameDefinition.GaltenixAttributeLabel, determinedField),
                    DbAttributeDefinition = modelNameDefinition.GaltenixAttributeDefinition
                };

                return info;
            }
            else
            {
                return new LinkRoomViewModelBase.ModelFilterInfo();
            }
        }

    }
}
