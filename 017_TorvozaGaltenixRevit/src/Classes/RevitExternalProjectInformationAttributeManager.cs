/*
 * Supplies the attribute definitions for the project information category and reads or writes
 * project-level values on the document's ProjectInformation element. The definitions are built on
 * the first request and cached on the instance. They are a fixed set of built-in parameters
 * followed by the instance parameter definitions that RevitUtils returns for the category. The
 * model name is read and written through ModelNameAttribute, for the open document and for each
 * linked document instance. A yes/no shared parameter records whether login is prompted on open,
 * and its setter creates the parameter before assigning it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Manages parameters on the revit PropertyManager "Model Name", "Prompt Login"
    /// </summary>
    public class RevitExternalProjectInformationAttributeManager : IExternalAttributeManager
    {
        /// <summary>
        /// Both the getter and the setter look the parameter up by this exact name, so a rename
        /// would make values stored under the old name read as false.
        /// </summary>
        private const string PromptLogin = "galtenix_login_on_open";
        private readonly IRevitCommandData revitData;
        /// <summary>
        /// Stays null until the first call to GetAllExternalAttributeDefinitions. After that call
        /// the same list instance is returned, so parameters added to the document later do not
        /// appear.
        /// </summary>
        private List<IExternalAttributeDefinition> attributes = null;
        private readonly Category category;

        public RevitExternalProjectInformationAttributeManager(IRevitCommandData data)
        {
            this.revitData = data;
            // Resolved once from the command data's document, which ties this manager to that
            // document.
            this.category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation);
        }

        public Category Category
        {
            get { return this.category; }
        }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        /// <inheritdoc />
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            if (this.attributes != null)
            {
                return this.attributes;
            }

            // Built-in parameters given by raw enum values, all in the same parameter group and
            // all passed true. They come ahead of the document's own parameters.
            this.attributes = new List<IExternalAttributeDefinition> {
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1006317), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1006318), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1019005), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1019006), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1114168), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1006321), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1006316), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1019007), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1019008), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1114169), (BuiltInParameterGroup)(-5000100), true),
                new RevitExternalAttributeDefinition((BuiltInParameter)(-1006320), (BuiltInParameterGroup)(-5000100), true)
            };

            var doc = this.revitData.Document;
            // Each definition returned for the project information category is wrapped and added
            // after the fixed entries.
            var list = RevitUtils.GetInstanceParameterDefinitions(new List<Category> { this.category }, doc);
            foreach (var definition in list)
            {
                var attr = new RevitExternalAttributeDefinition(definition);
                this.attributes.Add(attr);
            }

            return this.attributes;
        }

        /// <inheritdoc />
        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
            //Not used
        }

        /// <summary>
        /// Gets 'Model Name'
        /// </summary>
        /// <returns></returns>
        public string GetModelName()
        {
            var attr = new ModelNameAttribute();
            // DBUtil.ToString turns the raw attribute value into the string returned to the
            // caller.
            return DBUtil.ToString(attr.GetValueFrom(this.revitData.Document.ProjectInformation));
        }

        /// <summary>
        /// Sets 'Model Name'
        /// </summary>
        /// <param name="name"></param>
        public void SetModelName(string name)
        {
            var attr = new ModelNameAttribute();
            attr.SetValueTo(this.revitData.Document.ProjectInformation, name);
        }

        /// <summary>
        /// Walks the linked document instances found from the data argument, not this manager's own
        /// document. Links whose model name value is null are skipped, so the result can hold fewer
        /// names than there are links.
        /// </summary>
        public IList<string> GetLinkedModelNames(IRevitCommandData data)
        {
            var results = new List<string>();
            var attr = new ModelNameAttribute();
            foreach (var info in LinkedModelsManager.GetAllLinkedDocumentInstances(data))
            {
                var value = attr.GetValueFrom(info.Document.ProjectInformation);
                if (value != null)
                {
                    results.Add(value.ToString());
                }
            }

            return results;
        }

        /// <summary>
        /// Gets / sets the 'Prompt Login' value
        /// </summary>
        public bool PromptLoginOnDocumentOpen
        {
            get
            {
                // A missing ProjectInformation element and a missing parameter both read as false.
                // Any stored integer other than 1 also reads as false.
                var t = this.revitData.Document.ProjectInformation != null ? this.revitData.Document.ProjectInformation.get_Parameter(PromptLogin) : null;
                return t != null && t.AsInteger() == 1;
            }

            set
            {
                var param = new RevitUtils.SharedParameterInfo
                    {
                        name = PromptLogin,
                        type = ParameterType.YesNo
                    };
                // Runs on every set, before the parameter is fetched by name, so the lookup below
                // can find the parameter in a document that did not have it yet.
                RevitUtils.CreateInstanceSharedParameters(new[] { param }, this.category, this.revitData.Document);
                var promptLogin = this.revitData.Document.ProjectInformation.get_Parameter(PromptLogin);
                // Stored as 1 or 0, which matches the getter, where only 1 counts as true.
                promptLogin.Set(value ? 1 : 0);
            }
        }
    }
}
