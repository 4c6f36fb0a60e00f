/*
 * Builds label and group descriptors for the attributes exposed by an item property mapper and by
 * the related mappers nested below it. The full listing walks the root mapper's own property
 * groups first, then descends through the related mappers, passing down a growing "A: B" parent
 * chain. Each new column's label is checked against the columns already collected, so the order of
 * insertion decides which entries get a numeric postfix or a switch to extended labels. Single
 * lookups by string id rebuild the same descriptor fields from the chain of contexts that the
 * mapper reports for that attribute.
 */
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.ORM.Property
{
    public class ItemPropertyMapperAttributeDiscriptorBuilder
    {
        private readonly IItemPropertyMapper mapper;

        public ItemPropertyMapperAttributeDiscriptorBuilder(IItemPropertyMapper mapper)
        {
            this.mapper = mapper;
        }

        /// <summary>
        /// Root-level groups are added before any related mapper, so root columns keep plain labels
        /// and later duplicates are the ones that get relabelled.
        /// </summary>
        public IEnumerable<IAttributeDescriptor> GetAllAvailableColumnsRecursive()
        {
            var lst = new List<AttributeDescriptor>();

            foreach (IPropertyGroup gr in this.mapper.PropertyGroups)
            {
                this.AddAvailableColumns(lst, gr.Attributes, gr.GroupName);
            }

            // An empty parent prefix and first=true mark the top nesting level, the only level
            // where a mapper's NeverIncludeGroupPrefix flag can turn off the label prefix.
            this.AddColumnsRecursive(lst, this.mapper.RelatedPropertiesMappers, string.Empty, true);

            return lst;
        }

        public IAttributeDescriptor GetAttributeDescriptorForAttributeDefinition(AttributeDefinition def)
        {
            if (def == null)
            {
                return null;
            }

            AttributeDefinitionWithContextInfo defWithContext;

            if (!this.mapper.TryGetPropertyWithContextDescriptionRecursiveById(def.StringId, out defWithContext))
            {
                return null;
            }

            // The caller's definition is passed on here, not the definition the lookup found; only
            // the lookup's context chain is used.
            return this.GetAttributeDescriptorFromContextAttribute(def, defWithContext.Contexts);
        }

        public IAttributeDescriptor GetAttributeDescriptorByStringId(string savedId)
        {
            return this.GetAttributeDescriptorByStringId(savedId, null);
        }

        public IAttributeDescriptor GetAttributeDescriptorByStringId(string savedId, IEnumerable<ICompactAttributeDescriptor> existingAttributeDescriptors)
        {
            AttributeDefinitionWithContextInfo defWithContextInfo;

            if (this.mapper.TryGetPropertyWithContextDescriptionRecursiveById(savedId, out defWithContextInfo))
            {
                var lst = this.GetAttributeDescriptorFromContextAttribute(defWithContextInfo.AttributeDefinition, defWithContextInfo.Contexts);
                // The returned descriptor is only renamed to avoid clashes when the caller
                // supplies the descriptors it already holds.
                if (lst != null && existingAttributeDescriptors != null)
                {
                    CheckForDuplicatesAndUpdateLabel(lst, existingAttributeDescriptors);
                }

                return lst;
            }

            return null;
        }

        /// <summary>
        /// The first existing column with an equal label decides the outcome. If the extended
        /// labels also match, the new column gets a count-based postfix; otherwise both columns
        /// switch to extended labels. Neither existing column nor the list is otherwise changed.
        /// </summary>
        public void CheckForDuplicatesAndUpdateLabel(ICompactAttributeDescriptor column, IEnumerable<ICompactAttributeDescriptor> existingColumns)
        {
            var currentLabel = column.Label;
            var existingDuplicate = existingColumns.FirstOrDefault(x => x.Label.Equals(currentLabel));

            if (existingDuplicate != null)
            {
                if (string.Equals(column.ExtendedLabel, existingDuplicate.ExtendedLabel))
                {
                    // The count covers every label that starts with the current one, earlier
                    // postfixed copies included. With existing "Name" and "Name2", the count is 2
                    // and the new column becomes postfix "3".
                    var occurances = existingColumns.Count(x => x.Label.StartsWith(currentLabel));
                    column.SetLabelPostFix(string.Format("{0}", occurances + 1));
                }
                else
                {
                    column.UseExtendedLabel(true);
                    existingDuplicate.UseExtendedLabel(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the same fields that AddColumnsRecursive would assign, using the ordered
        /// context chain from the root to the attribute's own mapper. With no contexts, the
        /// attribute is treated as belonging to the root mapper.
        /// </summary>
        private AttributeDescriptor GetAttributeDescriptorFromContextAttribute(AttributeDefinition def, IList<IMapperInfo> contexts)
        {
            string groupName = null;
            string prefix = null;
            string parentContext = null;
            string labelHelpTextPrefix = null;
            bool includeLabelPrefix = true;

            if (contexts != null && contexts.Any())
            {
                var info = contexts.First();
                // The group comes from the outermost context, which matches AddColumnsRecursive
                // passing the top-level group down to all nested mappers.
                groupName = !string.IsNullOrEmpty(info.AttributeGroup) ? info.AttributeGroup : info.Prefix;

                var notFirst = true;
                var result = string.Empty;

                // After the loop, prefix and labelHelpTextPrefix come from the last context. For
                // prefixes A, B and C, parentContext ends as "A: B" and the discarded result as
                // "A: B: C".
                foreach (var item in contexts)
                {
                    prefix = item.Prefix;

                    // helpLabelPrefix
                    labelHelpTextPrefix = item.Prefix;
                    if (!string.IsNullOrEmpty(item.AttributeGroup))
                    {
                        labelHelpTextPrefix = item.AttributeGroup + ": " + labelHelpTextPrefix;
                    }

                    // Include the group prefix only for the attributes one level down i.e. main level has false
                    includeLabelPrefix = !(item.NeverIncludeGroupPrefix & notFirst);
                    notFirst = false;
                    parentContext = result;

                    result = string.IsNullOrEmpty(result) ? string.Empty : StringExtensions.FormatWith("{0}: ", result);
                    result += item.Prefix;                    
                }
            }
            else
            {
                // Uses the group of the root mapper that contains the definition; if none contains
                // it, the name is empty rather than null, so def.AttributeGroup is not used in
                // this branch.
                var group = this.mapper.PropertyGroups.FirstOrDefault(g => g.Attributes.Contains(def));

                if (group == null)
                {
                    groupName = string.Empty;
                }
                else
                {
                    groupName = group.GroupName;
                }
            }

            // groupName can still be null here only when the first context has neither a group nor
            // a prefix.
            return new AttributeDescriptor(def, groupName ?? def.AttributeGroup, def.Label, def.LongLabel, prefix, includeLabelPrefix, parentContext, labelHelpTextPrefix);
        }

        private void AddAvailableColumns(
            IList<AttributeDescriptor> result,
            IEnumerable<AttributeDefinition> attributes,
            string groupName = null,
            string labelPrefix = null,
            string parentContext = null,
            string labelHelpTextPrefix = null,
            bool includeLabelPrefix = true)
        {
            foreach (var def in attributes)
            {
                var column = new AttributeDescriptor(
                    def,
                    groupName ?? def.AttributeGroup,
                    def.Label,
                    def.LongLabel,
                    labelPrefix,
                    includeLabelPrefix,
                    parentContext,
                    labelHelpTextPrefix);

                // Each column is compared with everything added before it, including columns from
                // earlier groups and mappers, before it is appended.
                CheckForDuplicatesAndUpdateLabel(column, result);
                result.Add(column);
            }
        }

        /// <summary>
        /// addToGroupName is null only at the top level. Below that, every nested column is filed
        /// under the top-level mapper's prefix.
        /// </summary>
        private void AddColumnsRecursive(
            IList<AttributeDescriptor> result,
            IEnumerable<IMapperInfo> mappers,
            string parentPrefix,
            bool first,
            string addToGroupName = null)
        {
            foreach (var info in mappers)
            {
                string chGroupName;

                if (addToGroupName != null)
                {
                    chGroupName = addToGroupName;
                }
                else if (!string.IsNullOrEmpty(info.AttributeGroup))
                {
                    chGroupName = info.AttributeGroup;
                }
                else
                {
                    chGroupName = info.Prefix;
                }

                foreach (var gr in info.Mapper.PropertyGroups)
                {
                    var labelPrefix = info.Prefix;
                    // The help text shows "Prefix: Group", or just the group name when the prefix
                    // and group name are equal, with the mapper's AttributeGroup placed in front
                    // when it is set.
                    var labelHelpTextPrefix = info.Prefix != gr.GroupName ? StringExtensions.FormatWith("{0}: {1}", info.Prefix, gr.GroupName) : gr.GroupName;
                    if (!string.IsNullOrEmpty(info.AttributeGroup))
                    {
                        labelHelpTextPrefix = info.AttributeGroup + ": " + labelHelpTextPrefix;
                    }

                    this.AddAvailableColumns(
                        result,
                        gr.Attributes,
                        chGroupName,
                        labelPrefix,
                        parentPrefix,
                        labelHelpTextPrefix,
                        !(info.NeverIncludeGroupPrefix & first));
                }

                // Extends the parent chain, so children of "A" get "A" and grandchildren get "A:
                // B".
                var chParentPrefix = string.IsNullOrEmpty(parentPrefix) ? string.Empty : StringExtensions.FormatWith("{0}: ", parentPrefix);
                chParentPrefix += info.Prefix;

                // The group passed down is the top-level Prefix even when the top level itself
                // used its AttributeGroup. The child mapper's non-recursive related list drives
                // the next level.
                this.AddColumnsRecursive(result, info.Mapper.RelatedPropertiesMappersNoneReqursive, chParentPrefix, false, addToGroupName ?? info.Prefix);
            }
        }
    }
}
