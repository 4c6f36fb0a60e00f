/*
 * Decides which dynamic GUI elements and property definitions an article view shows by matching
 * them against flag, group and group element numbers held in ArticleViewFilterElement entries.
 * IncludeElement checks flag, group and group element caches at their own level. IncludeProperty
 * does the same for properties built from an occurrence relation's static values. Anything the
 * filter cannot place in that hierarchy is included rather than hidden.
 */
using Domain;
using Domain.DynGui;
using Infrastructure.DynGUI;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using IViewFilter = Infrastructure.DynGUI.IViewFilter;

namespace SYVARO.Managers
{
    public class ArticleViewFilter : IArticleViewFilter, IViewFilter
    {
        public ArticleViewFilter(string name, IList<ArticleViewFilterElement> filterElements)
        {
            Name = name;
            FilterElements = filterElements;
        }

        public IList<string> FilteredFlagNumbers { get; set; }
        public IList<ArticleViewFilterElement> FilterElements { get; private set; }
        public string Name { get; set; }

        /// <summary>
        /// Types are compared exactly with GetType(), so a subclass of one of the three caches
        /// reaches the final return and is included. A null element is always excluded. With an
        /// empty FilterElements list, every flag, group and group element cache is hidden.
        /// </summary>
        public bool IncludeElement(IDynGuiElement cache)
        {
            if (cache == null)
            {
                return false;
            }

            if(cache.GetType() == typeof(FlagCache))
            {
                FlagCache flag = (FlagCache)cache;
                return FilterElements.Any(x => x.FlagNumber.Equals(flag.FlagNo));
            }

            if (cache.GetType() == typeof(GroupCache))
            {
                GroupCache group = (GroupCache)cache;
                // A group matches only when a single entry has both its flag number and its group
                // number. For example, an entry for flag 3, group 2 admits group 2 of flag 3 but
                // not group 2 of flag 4.
                return FilterElements.Any(x => x.FlagNumber.Equals(group.Flag.FlagNo) 
                    && x.GroupNumber.Equals(group.GroupNo));
            }

            if (cache.GetType() == typeof(GroupElementCache))
            {
                GroupElementCache groupElement = (GroupElementCache)cache;
                return FilterElements.Any(x =>
                    x.FlagNumber.Equals(groupElement.Group.Flag.FlagNo)
                    && x.GroupNumber.Equals(groupElement.Group.GroupNo)
                    && x.GroupElementNumber.Equals(groupElement.GroupElementNo));
            }

            return true;            
        }

        /// <summary>
        /// Only properties that are a RelatedDbAttributeDefinitionProxy over an Occurrence relation
        /// are filtered, and all others return true. For those, all three numbers must match the
        /// same entry.
        /// </summary>
        public bool IncludeProperty(IDisplayablePropertyDefinition property)
        {
            var staticValues = this.GetStaticValuesFromDefintion(property);

            if (staticValues == null)
            {
                return true;
            }
            

            string flagNo = GetStaticValue(staticValues, "flag_no");
            string groupNo = GetStaticValue(staticValues, "group_no");
            string groupElementNo = GetStaticValue(staticValues, "group_element_no");

            return FilterElements.Any(x => x.FlagNumber.Equals(flagNo)
                && x.GroupNumber.Equals(groupNo)
                && x.GroupElementNumber.Equals(groupElementNo));
        }

        private string GetStaticValue(IEnumerable<Tuple<DbValueAttributeDefinition, object>> staticValues, string identifier)
        {
            // First throws when no static value has the identifier, and the cast throws when the
            // value is not a string, so a filtered property needs all three keys as strings.
            return (string)staticValues.First(x => x.Item1.DbAttribName.Equals(identifier)).Item2;
        }

        private List<Tuple<DbValueAttributeDefinition, object>> GetStaticValuesFromDefintion(IDisplayablePropertyDefinition property)
        {
            if (property.GetType() != typeof(RelatedDbAttributeDefinitionProxy)) return null;
            var relProxy = (RelatedDbAttributeDefinitionProxy)property;

            if (!(relProxy.RelatedObjectDefinition is Infrastructure.ORM.Relations.SingleInverseRelatedItemDefinition<Occurrence, OccurrenceData>)) return null;
            return ((Infrastructure.ORM.Relations.SingleInverseRelatedItemDefinition<Occurrence, OccurrenceData>)relProxy.RelatedObjectDefinition).StaticValues.Select(v => Tuple.Create(v.Item1, v.Item2)).ToList();
        }
    }
}
