/*
 * Lists the attributes that a Revit area element can offer to the mapping. These are a fixed set
 * of built-in parameters and a model-name attribute, followed by every instance parameter
 * definition found for the Areas category in the current document. The category is resolved once
 * when Create builds the manager, while the document is read again on each listing. Attribute
 * creation is reported as supported, and an attribute that is not found triggers no action.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Autodesk.Revit.DB;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    internal class RevitExternalAreaAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData revitData;
        private readonly Category category;

        private RevitExternalAreaAttributeManager(IRevitCommandData data)
        {
            this.revitData = data;
            // Resolves the Areas category at construction, so the command data must already have a
            // document here; RevitExternalCommandData throws if none is open.
            this.category = data.Document.Settings.Categories[BuiltInCategory.OST_Areas];
        }

        /// <summary>
        /// This is the only way to build the manager, since the constructor is private.
        /// </summary>
        internal static RevitExternalAreaAttributeManager Create(IRevitCommandData data)
        {
            var answer = new RevitExternalAreaAttributeManager(data);
            return answer;
        }

        public Category Category
        {
            get
            {
                return this.category;
            }
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Seven fixed entries come first: comments, name and number under identity data; area,
            // perimeter and volume under geometry, with the geometry ones flagged true; and the
            // model-name attribute.
            var attributes =
                new List<IExternalAttributeDefinition>
                    {
                        new RevitExternalAttributeDefinition(
                            BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS,
                            BuiltInParameterGroup.PG_IDENTITY_DATA,
                            false),
                        new RevitExternalAttributeDefinition(
                            BuiltInParameter.ROOM_AREA,
                            BuiltInParameterGroup.PG_GEOMETRY,
                            true),
                        new RevitExternalAttributeDefinition(
                            BuiltInParameter.ROOM_NAME,
                            BuiltInParameterGroup.PG_IDENTITY_DATA,
                            false),
                        new RevitExternalAttributeDefinition(
                            BuiltInParameter.ROOM_NUMBER,
                            BuiltInParameterGroup.PG_IDENTITY_DATA,
                            false),
                        new RevitExternalAttributeDefinition(
                            BuiltInParameter.ROOM_PERIMETER,
                            BuiltInParameterGroup.PG_GEOMETRY,
                            true),
                        new RevitExternalAttributeDefinition(
                            BuiltInParameter.ROOM_VOLUME,
                            BuiltInParameterGroup.PG_GEOMETRY,
                            true),
                        new ModelNameAttribute(),
                    };

            var document = this.revitData.Document;

            // The Areas category's instance parameters are appended after the fixed entries, and
            // no check is made here for names that repeat the fixed ones.
            foreach (var d in RevitUtils.GetInstanceParameterDefinitions(new List<Category> { this.category }, document))
            {
                var att = new RevitExternalAttributeDefinition(d);
                attributes.Add(att);
            }

            return attributes;
        }

        /// <summary>
        /// Does nothing, so a configured attribute missing on the Revit side raises no error from
        /// this manager.
        /// </summary>
        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }

        public bool SupportsAttributeCreation
        {
            get
            {
                return true;
            }
        }
    }
}
