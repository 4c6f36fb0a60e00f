/*
 * Provides the attribute definitions for Revit area elements. Each call to
 * GetAllExternalAttributeDefinitions starts with a fixed list of built-in area parameters and a
 * model-name attribute. It then appends every instance parameter definition that RevitUtils
 * reports for the Areas category. The category is looked up once, when the manager is built
 * through Create, so the definitions always come from the document held by the command data it
 * received.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area
{
    class RevitExternalAreaAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData revitData;

        /// <summary>
        /// Areas category of the document, resolved in the constructor and reused for every
        /// definition lookup.
        /// </summary>
        private readonly Category category;

        private RevitExternalAreaAttributeManager(IRevitCommandData data)
        {
            revitData = data;
            category = data.Document.Settings.Categories[BuiltInCategory.OST_Areas];
        }

        internal static RevitExternalAreaAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalAreaAttributeManager(data);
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
            // The fixed entries come first and in this order. The third argument is true for the
            // three text-group parameters and false for the three geometry-group ones.
            var ret = new List<IExternalAttributeDefinition>
            {
              new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA_UNITS, BuiltInParameterGroup.PG_GEOMETRY, false)
            , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINSIH_FLOOR_PARAM, BuiltInParameterGroup.PG_TEXT, true)
            , new RevitExternalAttributeDefinition(BuiltInParameter.AREA_COMPUTED_FLOOR_AREA, BuiltInParameterGroup.PG_GEOMETRY, false)
            , new RevitExternalAttributeDefinition(BuiltInParameter.AREA_COMPUTED_FLOOR_VOLUME, BuiltInParameterGroup.PG_GEOMETRY, false)
            , new RevitExternalAttributeDefinition(BuiltInParameter.AREA_SCHEME_NAME, BuiltInParameterGroup.PG_TEXT, true)
            , new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DEPARTMENT, BuiltInParameterGroup.PG_TEXT, true)
            , new ModelNameAttribute()
            };

            var doc = revitData.Document;

            // Each instance parameter of the Areas category is wrapped and added after the fixed
            // entries. The list is rebuilt from the document on every call.
            foreach (var p in RevitUtils.GetInstanceParameterDefinitions(this.category, doc))
            {
                var revitExternalAttributeDefinition = new RevitExternalAttributeDefinition(p);
                ret.Add(revitExternalAttributeDefinition);
            }
           
            return ret;
        }

        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElementPersisted element)
        {  
        }

        /// <summary>
        /// Areas always report that new attributes may be created.
        /// </summary>
        public bool SupportsAttributeCreation
        {
            get { return true; }
        }
    }
}
