/*
 * Maps the old article level ids to afs ids by the position order of the cached article group
 * names, and adds two fixed entries for responsibility and budget group.
 */
using Domain;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.Syncing
{
  public class ArticleConfigurationAttributeTranslator : ConfigurationAttributeIdTranslator
  {
    protected override Dictionary<string, string> GetTranslateIdsDictionary()
    {
      var ret = new Dictionary<string, string>();

      var i = 0;
      var articleGroupNames = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>().OrderBy(x => x.Position)
        .ToList();

      foreach (var item in articleGroupNames)
      {
        // The counter is raised before use, so old ids are zero-based and new ones one-based: with
        // three groups, article_level_0→afs_1, article_level_1→afs_2, article_level_2→afs_3.
        i++;
        ret.Add(string.Format("article_level_{0}", i - 1), string.Format("afs_{0}", i));
      }

      ret.Add("responsibility", "responsibility_responsibility");
      ret.Add("budget_group", "budget_group_no");

      return ret;
    }
  }
}
