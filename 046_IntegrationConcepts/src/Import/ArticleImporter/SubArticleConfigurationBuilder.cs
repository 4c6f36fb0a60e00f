/*
 * Configuration builder for SubArticle that adds nothing to its base.
 */
using Domain;

namespace Integration.Concepts.Import.ArticleImporter
{
    public class SubArticleConfigurationBuilder : ConfigurationBuilderBase<SubArticle>
    {
        public SubArticleConfigurationBuilder()
        {

        }
    }
}
