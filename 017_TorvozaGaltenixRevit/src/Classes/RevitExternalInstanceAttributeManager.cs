/*
 * Lists the attributes that family instances can offer: comments, mark, a global id and an IFC
 * GUID, followed by the instance parameter definitions of a category list. It can also map an
 * attribute back to its Revit parameter definition by name. The categories either come from
 * RevitExternalArticleAttributeManager.GetDefaultCategories or are passed in, and the public
 * setter can replace them later. Each listing or lookup queries the document again with the
 * current categories.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Autodesk.Revit.DB;

    using Torvoza.Galtenix.Addins.Classes;

    public class RevitExternalInstanceAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData data;

        /// <summary>
        /// Delegates to the two-argument constructor, using default categories computed from the
        /// same command data at construction.
        /// </summary>
        public RevitExternalInstanceAttributeManager(IRevitCommandData data)
            : this(data, RevitExternalArticleAttributeManager.GetDefaultCategories(data))
        {
        }

        public RevitExternalInstanceAttributeManager(IRevitCommandData data, IList<Category> categories)
        {
            this.data = data;
            this.Categories = categories;
        }

        /// <summary>
        /// Can be replaced after construction, and later listings and lookups then use the new
        /// list.
        /// </summary>
        public IList<Category> Categories { get; set; }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            var attributes =
                new List<IExternalAttributeDefinition>
                    {
                        new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                        new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, false),
                        new ElementGlobalIdAttribute(),
                        new ElementIfcGuidAttribute()
                    };

            foreach (var d in this.GetDefinitions())
            {
                var att = new RevitExternalAttributeDefinition(d);
                attributes.Add(att);
            }

            return attributes;
        }

        /// <summary>
        /// Does nothing when a configured attribute is not found.
        /// </summary>
        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }

        public bool SupportsAttributeCreation { get { return true; } }

        private IEnumerable<Definition> GetDefinitions()
        {
            return RevitUtils.GetInstanceParameterDefinitions(Categories, this.data.Document);
        }

        /// <summary>
        /// Searches linearly for the first definition whose Name equals the attribute's StringId.
        /// It returns null for a null argument or when nothing matches, and every call reads all
        /// definitions from the document again.
        /// </summary>
        public Definition GetDefinitionFromExternalAttributeDefinition(IExternalAttributeDefinition externalAttributeDefinition)
        {
            if(externalAttributeDefinition == null)
            {
                return null;
            }

            var defs = GetDefinitions();

            foreach (var d in defs)
            {
                if(d.Name == externalAttributeDefinition.StringId)
                {
                    return d;
                }
            }

            return null;
        }
    }
}
