/*
 * Presents Revit's Project Information element as a source of external attributes, and keeps
 * connection settings in shared parameters on that element. The attribute list is built on the
 * first GetAllExternalAttributeDefinitions call and cached. It holds a fixed set of built-in
 * project parameters followed by every instance parameter definition bound to the Project
 * Information category. The model name is read and written through ModelNameAttribute on the
 * current document, and read from each linked document. Five connection settings go through small
 * get/set helpers keyed by parameter name. SaveOptions creates those shared parameters, and the
 * setters need the parameters to already exist.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.RevitServices;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation
{
    public class RevitExternalProjectInformationAttributeManager : IExternalAttributeManager
    {
        /// <summary>
        /// These names identify the shared parameters that hold the connection settings.
        /// SaveOptions uses the same strings to create the parameters, and the property helpers use
        /// them to find the parameters.
        /// </summary>
        private const string PromptLoginParameter = "galtenix_login_on_open";
        private const string ServerParameter = "galtenix_server";
        private const string DatabaseParameter = "galtenix_database";
        private const string AutoLoginParameter = "galtenix_auto_login";
        private const string ProjectIdParameter = "galtenix_project_id";

        private readonly IRevitCommandData revitData;
        /// <summary>
        /// This field stays null until the first GetAllExternalAttributeDefinitions call and
        /// afterwards holds the cached list.
        /// </summary>
        private List<IExternalAttributeDefinition> attributes;

        public RevitExternalProjectInformationAttributeManager(IRevitCommandData data)
        {
            revitData = data;
            // The category is resolved once from the document settings. It is used both to
            // enumerate bound parameters and to bind the new shared ones.
            Category = data.Document.Settings.Categories[BuiltInCategory.OST_ProjectInformation];
        }

        public Category Category { get; }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Later calls return the cached list, so parameters bound to the category after the
            // first call are not added for this instance.
            if (attributes != null)
            {
                return attributes;
            }

            // Built-in project parameters, all placed in the General group and all given true as
            // the third argument.
            attributes = new List<IExternalAttributeDefinition>
            {
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_STATUS,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ADDRESS,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ORGANIZATION_NAME,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ORGANIZATION_DESCRIPTION,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.CLIENT_NAME,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_NUMBER,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ISSUE_DATE,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_BUILDING_NAME,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_AUTHOR,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ENERGY_DATA,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_NAME,
                    BuiltInParameterGroup.PG_GENERAL, true)
            };

            var document = revitData.Document;

            // Bound instance parameters are appended after the built-ins, so the fixed entries
            // always come first in the result.
            var parameterDefinitions = RevitUtils.GetInstanceParameterDefinitions(Category, document);
            foreach (var definition in parameterDefinitions)
            {
                var def = new RevitExternalAttributeDefinition(definition);
                attributes.Add(def);
            }

            return attributes;
        }

        /// <summary>
        /// When a configured attribute is not found, this manager takes no action.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
        }

        public string GetModelName()
        {
            var modelNameAttribute = new ModelNameAttribute();

            // The name is read from the current document's Project Information element.
            return modelNameAttribute.GetValueFrom(revitData.Document.ProjectInformation).StringValue;
        }

        public void SetModelName(string name)
        {
            var modelNameAttribute = new ModelNameAttribute();

            modelNameAttribute.SetValueTo(revitData.Document.ProjectInformation, new ElementValue(name));
        }

        /// <summary>
        /// Links are found through the data argument, not the stored command data. A link whose
        /// value comes back null is skipped, so the list can be shorter than the number of links.
        /// </summary>
        public IList<string> GetLinkedModelNames(IRevitCommandData data)
        {
            var names = new List<string>();
            var modelNameAttribute = new ModelNameAttribute();
            foreach (var linkInstance in LinkedModelsManager.GetAllLinkedDocumentInstances(data))
            {
                var value = modelNameAttribute.GetValueFrom(linkInstance.Document.ProjectInformation);

                if (value != null)
                {
                    names.Add(value.StringValue);
                }
            }
            return names;
        }

        /// <summary>
        /// This setting is stored as a Yes/No parameter and is read as true only when the stored
        /// integer is 1.
        /// </summary>
        public bool PromptLoginOnDocumentOpen
        {
            get { return GetBoolParameter(PromptLoginParameter); }
            set { SetBoolParameter(PromptLoginParameter, value); }
        }

        public string Server
        {
            get { return GetStringParameter(ServerParameter); }
            set { SetStringParameter(ServerParameter, value); }
        }

        public string Database
        {
            get { return GetStringParameter(DatabaseParameter); }
            set { SetStringParameter(DatabaseParameter, value); }
        }

        public bool AutoLogin
        {
            get { return GetBoolParameter(AutoLoginParameter); }
            set { SetBoolParameter(AutoLoginParameter, value); }
        }
        public string ProjectId
        {
            get { return GetStringParameter(ProjectIdParameter); }
            set { SetStringParameter(ProjectIdParameter, value); }
        }
        /// <summary>
        /// Binds the five setting parameters as instance shared parameters on the Project
        /// Information category, with Yes/No type for the two flags and Text type for the other
        /// three. It creates the parameters only and writes no values.
        /// </summary>
        public void SaveOptions()
        {
            var sharedParameters = new[]
            {
                new RevitUtils.SharedParameterInfo
                {
                    name = PromptLoginParameter,
                    type = ParameterType.YesNo
                },
                new RevitUtils.SharedParameterInfo
                {
                    name = AutoLoginParameter,
                    type = ParameterType.YesNo
                },
                new RevitUtils.SharedParameterInfo
                {
                    name = DatabaseParameter,
                    type = ParameterType.Text
                },
                new RevitUtils.SharedParameterInfo
                {
                    name = ServerParameter,
                    type = ParameterType.Text
                },
                new RevitUtils.SharedParameterInfo
                {
                    name = ProjectIdParameter,
                    type = ParameterType.Text
                }
            };

            RevitUtils.CreateInstanceSharedParameters(sharedParameters, Category, revitData.Document);
        }
        /// <summary>
        /// Returns null when the document has no Project Information element or the parameter is
        /// absent, for example before SaveOptions has run.
        /// </summary>
        private string GetStringParameter(string name)
        {
            var parameter = revitData.Document.ProjectInformation != null
                ? RevitUtils.GetParameter(revitData.Document.ProjectInformation, name)
                : null;

            return parameter?.AsString();
        }

        private void SetStringParameter(string name, string value)
        {
            // There is no null guard here, so the parameter must already exist. Setting a Revit
            // parameter also needs an open transaction.
            var parameter = RevitUtils.GetParameter(revitData.Document.ProjectInformation, name);
            parameter.Set(value);
        }

        private bool GetBoolParameter(string name)
        {
            var parameter = revitData.Document.ProjectInformation != null
                ? RevitUtils.GetParameter(revitData.Document.ProjectInformation, name)
                : null;

            // A missing parameter reads as false, and so does any stored integer other than 1. For
            // example, a stored value of 0 or 2 yields false.
            return parameter != null && parameter.AsInteger() == 1;
        }

        private void SetBoolParameter(string name, bool value)
        {
            var parameter = RevitUtils.GetParameter(revitData.Document.ProjectInformation, name);
            // True is stored as 1 and false as 0, which matches the check in GetBoolParameter.
            parameter.Set(value ? 1 : 0);
        }
    }
}
