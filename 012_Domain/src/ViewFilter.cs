/*
 * Decides which flags, groups, group elements and properties a named view shows. FilterElements
 * lists the allowed flag, group and element number triples, and FilteredFlagNumbers lists flags to
 * hide. A hidden flag wins over any element that names it. Each inclusion check reduces its input
 * to number strings and tests them against these two lists, with IsIncluded doing the full triple
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;
using Infrastructure.Property.Model;

namespace Domain
{
    public class ViewFilter : IViewFilter
    {
        /// <summary>
        /// ToList copies the sequence, so later changes to the caller's collection do not reach the
        /// filter. A null sequence throws.
        /// </summary>
        public ViewFilter(string name, IEnumerable<IViewFilterElement> filterElements)
        {
            Name = name;
            FilterElements = filterElements.ToList();
        }

        public IList<string> FilteredFlagNumbers { get; set; }

        //OTFlag number, group number, element number
        public IList<IViewFilterElement> FilterElements { get; protected set; }
        public string Name { get; set; }

        public virtual IViewFilter CreateCopy()
        {
            // The constructor copies the element list, so the copy's list can be replaced on its
            // own, but both filters share the element objects.
            return new ViewFilter(Name, FilterElements) { FilteredFlagNumbers = FilteredFlagNumbers?.ToList() };
        }

        /// <summary>
        /// Dispatches on the runtime type. Null is excluded, and any other element type passes by
        /// default.
        /// </summary>
        public bool IsElementIncluded(IDynGuiElement element)
        {
            if (element == null)
            {
                return false;
            }

            var flagCache = element as FlagCache;
            if (flagCache != null)
            {
                return IsFlagIncluded(flagCache);
            }

            var groupCache = element as GroupCache;
            if (groupCache != null)
            {
                return IsGroupIncluded(groupCache);
            }

            var groupElementCache = element as GroupElementCache;
            if (groupElementCache != null)
            {
                return IsGroupElementIncluded(groupElementCache);
            }

            return true;
        }

        /// <summary>
        /// A flag passes when it is not hidden and at least one element names it, whatever that
        /// element's group is. For example, element (10,2,5) lets flag 10 through.
        /// </summary>
        public bool IsFlagIncluded(FlagCache flag)
        {
            if (IsExcluded(flag.FlagNo))
            {
                return false;
            }

            return FilterElements.Any(x => x.FlagNumber == flag.FlagNo);
        }

        /// <summary>
        /// A group needs an element that has both its flag and its group number. For example,
        /// (10,2,5) admits group 2 of flag 10 but not group 3.
        /// </summary>
        public bool IsGroupIncluded(GroupCache group)
        {
            if (IsExcluded(group.Flag.FlagNo))
            {
                return false;
            }

            return FilterElements.Any(x => x.FlagNumber == group.Flag.FlagNo && x.GroupNumber == group.GroupNo);
        }

        /// <summary>
        /// Unlike flags and groups, a group element needs an exact match of all three numbers.
        /// </summary>
        public bool IsGroupElementIncluded(GroupElementCache groupElement)
        {
            return IsIncluded(groupElement.Group.Flag.FlagNo, groupElement.Group.GroupNo, groupElement.GroupElementNo);
        }

        public bool IsElementIncluded(IViewFilterElement element)
        {
            if (element == null)
            {
                return false;
            }

            return IsIncluded(element.FlagNumber, element.GroupNumber, element.GroupElementNumber);
        }

        /// <summary>
        /// A property with no static values always passes. A property tied to the occurrence
        /// relation is judged by the flag, group and element numbers stored in that relation's
        /// static values.
        /// </summary>
        public bool IsPropertyIncluded(IDisplayablePropertyDefinition property)
        {
            if (property == null)
            {
                return false;
            }

            var staticValues = GetStaticValuesFromDefinition(property).ToList();
            if (!staticValues.HasAny())
            {
                return true;
            }

            // Each lookup throws if the static values lack that column, and the cast throws if its
            // value is not a string.
            var flagNumber = GetStaticValue(staticValues, "flag_no");
            var groupNo = GetStaticValue(staticValues, "group_no");
            var groupElementNumber = GetStaticValue(staticValues, "group_element_no");
            return IsIncluded(flagNumber, groupNo, groupElementNumber);
        }

        public bool IsExcluded(string flagNo)
        {
            return FilteredFlagNumbers != null && FilteredFlagNumbers.Contains(flagNo);
        }

        /// <summary>
        /// With FilteredFlagNumbers [10], the triple (10,2,5) is rejected even when an element
        /// matches it. Strings compare ordinally, so 10 and 010 differ.
        /// </summary>
        public bool IsIncluded(string flagNo, string groupNo, string groupElementNo)
        {
            if (IsExcluded(flagNo))
            {
                return false;
            }

            return FilterElements.Any(x =>
                x.FlagNumber == flagNo && x.GroupNumber == groupNo && x.GroupElementNumber == groupElementNo);
        }

        public void ReplaceFilterElements(IEnumerable<IViewFilterElement> filterElements)
        {
            FilterElements = filterElements.ToList();
        }

        private static string GetStaticValue(IEnumerable<(DbValueAttributeDefinition, object)> staticValues, string identifier)
        {
            return (string)staticValues.First(x => x.Item1.DbAttribName == identifier).Item2;
        }

        /// <summary>
        /// Because the check uses the exact type, subclasses of the proxy get no static values and
        /// therefore always pass.
        /// </summary>
        private static IEnumerable<(DbValueAttributeDefinition, object)> GetStaticValuesFromDefinition(IDisplayablePropertyDefinition property)
        {
            if (property.GetType() != typeof(RelatedDbAttributeDefinitionProxy))
            {
                return Enumerable.Empty<(DbValueAttributeDefinition, object)>();
            }

            var proxy = (RelatedDbAttributeDefinitionProxy)property;
            if (!(proxy.RelatedObjectDefinition is SingleInverseRelatedItemDefinition<Occurrence, OccurrenceData>))
            {
                return Enumerable.Empty<(DbValueAttributeDefinition, object)>();
            }

            return ((SingleInverseRelatedItemDefinition<Occurrence, OccurrenceData>)proxy.RelatedObjectDefinition).StaticValues;
        }
    }
}
