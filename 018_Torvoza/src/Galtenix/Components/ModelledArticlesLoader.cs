/*
 * Resolves external ids to Revit element types in a Revit document and packages each one as a
 * ModelledArticleContainer holding its unique id, key and label. The attribute configuration is
 * held in a Lazy. It is evaluated only when GetKey first reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Infrastructure.Framework.Concepts;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Integration.Concepts;
using ElementType = Torvoza.Galtenix.Revit.Classes.RevitElementType;

namespace Galtenix.Components
{
    public class ModelledArticlesLoader : IModelledArticlesLoader<ModelledArticleContainer>
    {
        private readonly Document _document;
        private readonly Lazy<IAttributeConfigurationExtended> _configLazy;

        public ModelledArticlesLoader(Document document, Lazy<IAttributeConfigurationExtended> articlesConfig)
        {
            _document = document;
            _configLazy = articlesConfig;
        }

        private IAttributeConfigurationExtended Configuration
        {
            get
            {
                return _configLazy.Value;
            }
        }

        public IEnumerable<ModelledArticleContainer> LoadBy(IEnumerable<ModelledArticleExtId> externalIDs)
        {
            // Duplicate and empty ids are skipped, and ids are cast to string for GetElement.
            // Missing elements and elements that are not element types are dropped. The query is
            // deferred, so each enumeration of the result repeats the document lookups.
            var revitElement = externalIDs.Distinct()
                                          .Where(x => !x.IsEmpty())
                                          .Select(x => _document.GetElement((string)x))
                                          .IgnoreNulls()
                                          .OfType<Autodesk.Revit.DB.ElementType>()
                                          .Select(x => new ElementType(x));

            return revitElement
                .Select(x => new ModelledArticleContainer
                {
                    Native = x,
                    ExtID = (ModelledArticleExtId)x.UniqueId,
                    Key = GetKey(x),
                    Description = x.Label
                });
        }

        public ModelledArticleKey GetKey(ElementType article)
        {
            // If either key definition is missing, the article gets a key wrapping null rather
            // than an exception.
            if (Configuration.KeyAttributeDefinition == null
                || Configuration.ExternalAttributeKeyDefinition == null)
            {
                return new ModelledArticleKey(null);
            }

            var keyDef = Configuration.ExternalAttributeKeyDefinition;

            // Although both definitions are checked, only ExternalAttributeKeyDefinition is used
            // to read the element's key value.
            var val = article.GetElementValue(keyDef).Value;
            return new ModelledArticleKey(val);
        }
    }
}
