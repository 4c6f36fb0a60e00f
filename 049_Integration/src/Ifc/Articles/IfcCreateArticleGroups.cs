/*
 * Splits IFC elements or type products into article groups by their runtime class name, and labels
 * each group with that name and its member count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base.IfcClasses;
using Infrastructure.Extensions;

namespace Integration.Ifc.Articles
{
    [CLSCompliant(false)]
    public class IfcCreateArticleGroups
    {
        public IEnumerable<IfcArticleLevel> CreateArticleGroups(IEnumerable<IfcElement> ifcArticles)
        {
            var result = new List<IfcArticleLevel>();
            IEnumerable<IGrouping<string, IfcElement>> grouped =
                ifcArticles.GroupBy(p => p.GetType().Name);
            foreach (var group in grouped)
            {
                var ifcArticleLevel = new IfcArticleLevel(@group)
                {
                    Name = "{0} ({1})".FormatWith(group.Key, group.Count())
                };
                result.Add(ifcArticleLevel);
            }
            return result;
        }

        public IEnumerable<IfcArticleLevel> CreateArticleGroups(IEnumerable<IfcTypeProduct> ifcArticles)
        {
            var result = new List<IfcArticleLevel>();
            IEnumerable<IGrouping<string, IfcTypeProduct>> grouped =
                ifcArticles.GroupBy(p => p.GetType().Name);
            foreach (var group in grouped)
            {
                var ifcArticleLevel = new IfcArticleLevel(@group)
                {
                    Name = "{0} ({1})".FormatWith(group.Key, group.Count())
                };
                result.Add(ifcArticleLevel);
            }
            return result;
        }
    }
}
