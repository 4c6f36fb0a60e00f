/*
 * Splits IFC objects into article levels, one per runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    public class IfcModelFactory : IIfcModelFactory
    {
        public IEnumerable<IfcArticleLevel> CreateArticleGroups(IEnumerable<IfcObjectDefinition> ifcArticles)
        {
            var res = new List<IfcArticleLevel>();

            // Grouping by the runtime class name keeps groups in first-seen order; three walls of
            // type IfcWall give a level named 'IfcWall (3)'.
            foreach (var group in ifcArticles.GroupBy(p => p.GetType().Name))
            {
                var level = new IfcArticleLevel(group)
                {
                    Name = "{0} ({1})".FormatWith(group.Key, group.Count())
                };
                res.Add(level);
            }

            return res;
        }
    }
}
