/*
 * Supplies article level property mapping with the article view filter types and the item
 * classification types from the current project's cache. Both are read again on every access, so
 * they reflect the cache at call time.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Torvoza.Galtenix.Classes;

namespace SYVARO.Mappers
{
  public class ArticleLevelPropertyMapperSettings : IArticleLevelPropertyMapperSettings
  {
    public IList<ArticleViewFilterType> ArticleViewFilters
    {
      get
      {
        return ProjectBase.CurrentInstance.Cache.Items<ArticleViewFilterType>();
      }
    }
    public IList<ClassificationType> ClassificationTypes
    {
      get
      {
        return ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(t => t.IsItemClassification).ToList();
      }
    }
  }
}
