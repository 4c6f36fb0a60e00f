/*
 * Resolves Revit element types from unique-id strings and wraps each one as an article container
 * carrying its external ID, key and label. LoadBy builds a deferred query, so the document lookups
 * and the GetKey calls for each element run only when the caller enumerates the result, and they
 * run again on every further enumeration. The attribute configuration sits behind a Lazy and is
 * first built when a key is read, not when the loader is constructed.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Integration.Components;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Infrastructure;
using Infrastructure.Extensions;
using System;


namespace Galtenix.Components
{
    /// <summary>
    /// Loads modelled articles from Revit model.
    /// </summary>
    public class ModelledArticlesLoader : IModelledArticlesLoader<IModelledArticleContainer>
    {

        /// <summary>
        /// Current document.
        /// </summary>
        private readonly Document document;

        /// <summary>
        /// Article configuration.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationExtended> configLazy;


        /// <summary>
        /// The configuration is passed as a Lazy so that building it is put off until GetKey first
        /// needs it.
        /// </summary>
        public ModelledArticlesLoader(Document document, Lazy<IAttributeConfigurationExtended> articlesConfig)
        {
            this.document = document;
            this.configLazy = articlesConfig;
        }
        /// <summary>
        /// Article configuration.
        /// </summary>
        private IAttributeConfigurationExtended Configuration
        {
            get { return this.configLazy.Value; }
        }

        /// <summary>
        /// Loads modelled articles by external ID values.
        /// </summary>
        public IEnumerable<IModelledArticleContainer> LoadBy(IEnumerable<ModelledArticleExtId> externalIds)
        {
            // Duplicate and empty ids are removed before lookup. GetElement with a string resolves
            // by unique id. Ids that find nothing, or that find an element which is not an
            // ElementType (such as a placed instance), are skipped without an error.
            var articles = externalIds
                .Distinct()
                .Where(x => !x.IsEmpty())
                .Select(x => this.document.GetElement((string)x))
                .IgnoreNulls()
                .OfType<ElementType>()
                .Select(x => new RevitElementType(x));

            // ExtID is taken from the element's own UniqueId, and Description repeats the label.
            return articles.Select(x => new ModelledArticleContainer
            {
                Native = x,
                ExtID = (ModelledArticleExtId)x.UniqueId,
                Key = this.GetKey(x),
                Description = x.Label
            });
        }

        /// <summary>
        /// Get article key.
        /// </summary>
        public ModelledArticleKey GetKey(IRevitElementType article)
        {
            // Both definitions must be set, but only the external definition is used to read the
            // value. If either is missing, every article gets a key whose value is null.
            if (this.Configuration.KeyAttributeDefinition == null || this.Configuration.ExternalAttributeKeyDefinition == null)
            {
                return new ModelledArticleKey(null);
            }
            else
            {
                var keyDefinition = this.Configuration.ExternalAttributeKeyDefinition;
                // The key value is read from the element type's parameter that the external key
                // definition describes.
                var keyValue = article.GetElementValue(keyDefinition).Value;
                var key = new ModelledArticleKey(keyValue);

                return key;
            }
        }
    }
}
