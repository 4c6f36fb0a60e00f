/*
 * Contract for reloading the article configurations, listing all of them, and getting or setting
 * the one in use.
 */
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Articles;

namespace Integration.Ifc.Articles
{
    public interface IArticleIfcConfigurationProvider
    {
        void ReloadConfigurations();
        IEnumerable<IHaveArticleConfiguration> GetAllArticleConfigurations();
        IHaveArticleConfiguration GetArticleConfiguration();
        void SetArticleConfiguration(IHaveArticleConfiguration articleConfiguration);
    }
}
