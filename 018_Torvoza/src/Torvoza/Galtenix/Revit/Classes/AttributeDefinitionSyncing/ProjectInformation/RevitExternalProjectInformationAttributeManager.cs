using System.Collections.Generic;
using Autodesk.Revit.DB;
using Infrastructure.Units;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation
{
    /// <summary>
    /// In Revit, Element Parameters are held by Element class under the Parameters collection. 
    /// (http://www.revitapidocs.com/2015/289dd7ed-6f83-60dd-242c-3c29a737d5d5.htm)
    /// However, Project Information element are accessible anytime (even without an open transaction) 
    /// within the project db, while this isn't true for other Element instances.
    /// So we should separate the logic from these two type of elements 
    /// (http://around-the-corner.typepad.com/adn/2014/07/lookupparameter-vs-parameters-in-the-revit-api-ranting-with-examples.html)
    /// </summary>
    public class RevitExternalProjectInformationAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData revitData;

        private const string PromptLogin = "galtenix_login_on_open";
        private List<IExternalAttributeDefinition> attributes;
        private readonly Category category;
        public RevitExternalProjectInformationAttributeManager(IRevitCommandData data)
        {
            revitData = data;
            category = data.Document.Settings.Categories[BuiltInCategory.OST_ProjectInformation];
        }

        public Category Category {
            get { return category; }
        }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // The list is built on first call and cached; project parameters added later do not
            // show up in it.
            if (attributes != null)
            {
                return attributes;
            }

            // Fixed built-in project information fields, followed by the category's instance
            // parameters.
            attributes = new List<IExternalAttributeDefinition>
            {
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_NAME, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_NUMBER, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ISSUE_DATE, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_STATUS, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.CLIENT_NAME, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_ADDRESS, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_AUTHOR, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.BUILDING_NAME, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ENERGY_SETTINGS_BUILDING_TYPE, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ENERGY_SETTINGS_LOCATION, BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.PROJECT_BUILDING_STATUS, BuiltInParameterGroup.PG_DATA, true)

            };

            Document doc = revitData.Document;

            IEnumerable<Definition> projectInstanceParameters = RevitUtils.GetInstanceParameterDefinitions(category, doc);

            foreach (Definition projectParameterDefinition in projectInstanceParameters)
            {
                var definition = new RevitExternalAttributeDefinition(projectParameterDefinition);
                attributes.Add(definition);
            }
            return attributes;
        }

        /// <summary>
        /// Left empty on purpose: an attribute that cannot be found needs no handling here.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElementPersisted element)
        {
        }

        public string GetModelName()
        {
            var attribute = new ModelNameAttribute();
            return attribute.GetValueFrom(revitData.Document.ProjectInformation).StringValue;
        }

        public void SetModelName(string name)
        {
            var attribute = new ModelNameAttribute();
            attribute.SetValueTo(revitData.Document.ProjectInformation, new ElementValue(name, UnitTypes.NONE));
        }

        /// <summary>
        /// Linked documents can have Project information equal to the host document
        ///  (if they were added from file too)
        /// http://thebuildingcoder.typepad.com/blog/2013/09/linking-and-project-information-in-the-revit-conceptual-model.html#2
        /// --------------------------
        /// Documents can link other Revit projects. The project that is doing the linking is considered a 
        /// host document while the project that is linked is considered a linked document. 
        /// The Document owns a LinkedDocumentInstance object to manage transformation and other aspects of links. 
        /// Reciprocally, the LinkedDocumentInstance object owns a read-only instance of the linked Document. 
        /// This link document is partially populated in the API to avoid confusion and increased memory usage 
        /// because when linking projects, many of these new documents may be created. The ProjectInformation Element is 
        /// the only element populated in the link document.
        /// http://www.revitapidocs.com/2015/12795f81-f7b7-dac2-21e4-246fd84130a0.htm
        /// </summary>
        public IList<string> GetLinkedModelNames(IRevitCommandData data)
        {
            var linkedModelNames = new List<string>();
            var attribute = new ModelNameAttribute();
            
            var projectInformationInstances = LinkedModelsManager.GetAllLinkedDocumentInstances(data);
            foreach (var projectInformationInstance in projectInformationInstances)
            {
                ElementValue value = attribute.GetValueFrom(projectInformationInstance.Document.ProjectInformation);

                // Links whose name value comes back null are skipped, so the list can be shorter
                // than the number of links.
                if (value != null)
                {
                    linkedModelNames.Add(value.StringValue);
                }
            }
            return linkedModelNames;
        }

        /// <summary>
        /// Kept as a Yes/No shared parameter on project information; reads as false when project
        /// information or the parameter is missing.
        /// </summary>
        public bool PromptLoginOnDocumentOpen
        {
            get
            {
                Parameter parameter = revitData.Document.ProjectInformation != null
                    ? RevitUtils.GetParameter(revitData.Document.ProjectInformation, PromptLogin)
                    : null;
                // Only the stored integer 1 means true.
                return parameter != null && parameter.AsInteger() == 1;
            }
            set
            {
                var projectParameter = new RevitUtils.SharedParameterInfo
                {
                    name = PromptLogin,
                    type = ParameterType.YesNo
                };

                RevitUtils.CreateInstanceSharedParameters(new[] { projectParameter }, category, revitData.Document);

                Parameter revitParam = RevitUtils.GetParameter(revitData.Document.ProjectInformation, PromptLogin);

                revitParam.Set(value ? 1 : 0);
            }
        }
    }
}
