/*
 * Picks and builds the article store for a configuration. When IsTypeBased is true it uses type
 * products; otherwise it uses product instances grouped by the configured key attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.IFC.Articles.Configuration;
using Integration.IFC.Configuration;
using Integration.IFC.EDM;
using Integration.IFC.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using IHaveArticleConfiguration = Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration;

namespace Integration.IFC.Articles
{
    public class GetExternalArticlesImplementation
    {
        public static ICanGetSingleAndGroupedExternalArticles Create(Func<IIfcObjectStore> getStore, IHaveArticleConfiguration confContainer)
        {
            // Only configuration elements whose external attribute is an
            // EdmExternalAttributeDefinition are loaded, each as a pair named by its StringId. The
            // sequence is lazy and reaches the provider unevaluated.
            IEnumerable<IfcAttributeToLoad> neededAttributes = confContainer
                .Configuration.Elements
                .Select(x => x.ExternalAttributeDefinition)
                .OfType<EdmExternalAttributeDefinition>()
                .Select(att => new IfcAttributeToLoad { Key = att.StringId, Value = att.GetEdmiSelect("") });
            if (confContainer.IsTypeBased)
            {
                var loader = new IfcTypeProductsProvider(getStore, neededAttributes);
                return new GetExternalArticlesAsTypesImp(loader);
            }
            // The key is the string value of the configured key attribute on each product. The
            // lambda reads confContainer.Configuration on every call instead of capturing it once.
            Func<IfcProduct, string> computeKeyImp = (o => (new IfcInstance(o)).GetElementValue(confContainer.Configuration.ExternalAttributeKeyDefinition).StringValue);
            var productsLoader = new IfcProductsProvider(getStore, neededAttributes);
            return new GetExternalArticlesAsInstancesImp(productsLoader, computeKeyImp);
        }
    }
}
