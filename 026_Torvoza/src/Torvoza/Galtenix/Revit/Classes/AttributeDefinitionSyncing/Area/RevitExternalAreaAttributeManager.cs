/*
 * Lists the attributes that area elements can expose for syncing. The list starts with a fixed set
 * of built-in Revit parameters and a model-name attribute, then adds the instance parameter
 * definitions that RevitUtils reports for the document's Areas category. The category is resolved
 * once, when Create builds the manager. GetAllExternalAttributeDefinitions reads that category
 * together with the stored command data's document each time it runs.
 */
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area
{
    class RevitExternalAreaAttributeManager : IExternalAttributeManager
    {
        private IRevitCommandData revitData;
        private Category category;

        /// <summary>
        /// The constructor is private, so instances come only from Create. The Areas category is
        /// looked up here once and reused by Category and by the parameter scan.
        /// </summary>
        private RevitExternalAreaAttributeManager(IRevitCommandData data)
        {
            this.revitData = data;
            this.category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Areas);
        }

        internal static RevitExternalAreaAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalAreaAttributeManager( data );
        }

        public Category Category
        {
            get { return this.category; }
        }

        /// <summary>
        /// Builds a new list on every call, with no caching. The fixed entries keep their listed
        /// order, and the category's own instance parameters are appended after them. Entries
        /// written without the third argument use the two-argument constructor of
        /// RevitExternalAttributeDefinition.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            var allExtDefs = new List<IExternalAttributeDefinition>() {
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS,BuiltInParameterGroup.PG_IDENTITY_DATA,false  )
                , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA,BuiltInParameterGroup.PG_GEOMETRY  )
                , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME,BuiltInParameterGroup.PG_IDENTITY_DATA,false  )
                , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NUMBER,BuiltInParameterGroup.PG_IDENTITY_DATA,false  )
                , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PERIMETER,BuiltInParameterGroup.PG_GEOMETRY  )
                , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_CEILING,BuiltInParameterGroup.PG_GEOMETRY  )
                , new ModelNameAttribute() //allows to read the name of the Revit model
            };

            var document = this.revitData.Document;
            // The definitions are queried on each call against the command data's current
            // document.
            var parameters = RevitUtils.GetInstanceParameterDefinitions(this.category, document);
            foreach (var definition in parameters)
            {
                var extDef = new RevitExternalAttributeDefinition(definition);
                allExtDefs.Add(extDef);
            }

            return allExtDefs;
        }

        public void HandleNotFoundExternalAttribute( Integration.Concepts.IAttributeConfigurationElement element )
        {
        }

        public bool SupportsAttributeCreation
        {
            get { return true; }
        }
    }
}
