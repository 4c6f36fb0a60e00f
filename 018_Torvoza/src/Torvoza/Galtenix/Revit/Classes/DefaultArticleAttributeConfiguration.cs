/*
 * Defines the built-in attribute mapping used for articles. The base class is given the builder,
 * both attribute managers and the type key "article". The LoadConfigElements override lists three
 * pairs, each made of a galteNix attribute id, an external parameter name and a sync direction:
 * the id goes both ways, while item number and name go only in the Source direction.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultArticleAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultArticleAttributeConfiguration(
            AttributeConfigurationBuilder builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager)
            : base(
                builder, 
                externalAttributeManager, 
                galtenixAttributeManager,
                "article")
        {
        }

        /// <summary>
        /// Returns a new list on each call, with entries in the order they are added. Each
        /// AddElement call comes from the base class and pairs the galteNix attribute id with the
        /// external target name.
        /// </summary>
        protected override IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
        {
            var configurations = new List<IAttributeConfigurationElementPersisted>();

            //Defaults

            configurations.Add(AddElement(
                "article_id",  //what to write
                "galteNix Id", //where to write it
                AttributeConfigurationElementDirection.Both)); //direction: Source->galteNix; Target->External
            
            configurations.Add(AddElement(
                "article_func_no",
                "galteNix Item no",
                AttributeConfigurationElementDirection.Source));

            configurations.Add(AddElement(
                "name",
                "galteNix Item name",
                AttributeConfigurationElementDirection.Source));

            return configurations;
        }

    }
}
