/*
 * Builds a flat list of column descriptors from an item property mapper and every level of its
 * related mappers. The mapper's own property groups come first, then each related mapper
 * recursively, with a prefix chain and a group name carried downward. Each new descriptor is
 * checked against those already collected before it is added, so earlier columns keep their label
 * and later clashes get a number or an extended label. Both public methods share one walk, which
 * differs only in whether non-database attributes are filtered out.
 */
#pragma warning disable
#region usings
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
#endregion

namespace Infrastructure.ORM.Property
{
    /// <summary>
    /// Recursive Attribute descriptor builder for use with <see cref="IItemPropertyMapper"/>
    /// </summary>
    [Obsolete("This is a behavior we're moving away from, since the sheer number of available properties makes this potentially very slow.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public sealed class RecursiveItemPropertyMapperAttributeDescriptorBuilder :
        ItemPropertyMapperAttributeDescriptorBuilder, IRecursiveItemPropertyMapperAttributeDescriptorBuilder
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemPropertyMapperAttributeDescriptorBuilder"/> class.
        /// </summary>
        /// <param name="itemPropertyMapper">The item property mapper.</param>
        public RecursiveItemPropertyMapperAttributeDescriptorBuilder(IItemPropertyMapper itemPropertyMapper) : base(itemPropertyMapper)
        {
        }

        #endregion


        public IEnumerable<IAttributeDescriptor> GetAllAvailableColumnsRecursive()
        {
            return GetAvailableColumnsRecursive(false);
        }

        public IEnumerable<IAttributeDescriptor> GetAllAvailableDbAttributeColumnsRecursive()
        {
            return GetAvailableColumnsRecursive(true);
        }

        /// <summary>
        /// Top-level attributes use their property group name as group and carry no label prefix.
        /// </summary>
        private IEnumerable<IAttributeDescriptor> GetAvailableColumnsRecursive(bool onlyReturnDbAttributeColumns)
        {
            List<AttributeDescriptor> result = new List<AttributeDescriptor>();

            foreach (IPropertyGroup propertyGroup in this.Mapper.PropertyGroups)
            {
                if (onlyReturnDbAttributeColumns)
                {
                    AddAvailableAttributesRecursive(result, propertyGroup.Attributes.Where(a => a is DbAttributeDefinition), propertyGroup.GroupName, labelPrefix: null, includeLabelPrefix: true);
                }
                else
                {
                    AddAvailableAttributesRecursive(result, propertyGroup.Attributes, propertyGroup.GroupName, labelPrefix: null, includeLabelPrefix: true);
                }
            }

            // The recursion starts with an empty parent prefix and first set to true, which marks
            // the top level of related mappers.
            AddAttributesRecursive(result, this.Mapper.RelatedPropertiesMappers, string.Empty, true, onlyReturnDbAttributeColumns);

            return result;
        }

        /// <summary>
        /// Group name order: a name inherited from an ancestor, then this mapper's AttributeGroup,
        /// then its Prefix. For children, the inherited name is addToGroupName or, at the top, this
        /// Prefix, so every nested level is grouped under its top-level ancestor.
        /// </summary>
        private void AddAttributesRecursive(IList<AttributeDescriptor> result, IEnumerable<IPropertyMapperInfo> mappers, string parentPrefix, bool first, bool onlyAddDbAttributeColumns, string addToGroupName = null)
        {
            foreach (IPropertyMapperInfo info in mappers)
            {
                string groupName;

                if (addToGroupName != null)
                {
                    groupName = addToGroupName;
                }
                else if (!info.AttributeGroup.IsNullOrEmpty())
                {
                    groupName = info.AttributeGroup.ToString();
                }
                else
                {
                    groupName = info.Prefix?.ToString();
                }

                foreach (IPropertyGroup propertyGroup in info.Mapper.PropertyGroups)
                {
                    // The help-text label is "Prefix: GroupName" unless both are equal; for
                    // example, prefix "Owner" and group "General" give "Owner: General".
                    string contextLabel = info.Prefix.ToString(), contextHelpTextLabel = info.Prefix.ToString() != propertyGroup.GroupName ? $"{info.Prefix}: {propertyGroup.GroupName}" : propertyGroup.GroupName;
                    // With AttributeGroup "Parties", the example above becomes "Parties: Owner:
                    // General".
                    if (!info.AttributeGroup.IsNullOrEmpty())
                    {
                        contextHelpTextLabel =  info.AttributeGroup + ": " + contextHelpTextLabel;
                    }

                    if (onlyAddDbAttributeColumns)
                    {
                        // NeverIncludeGroupPrefix suppresses the label prefix only at the first
                        // level; deeper levels always include it.
                        AddAvailableAttributesRecursive(result, propertyGroup.Attributes.Where(a => a is DbAttributeDefinition), groupName, contextLabel, parentPrefix, contextHelpTextLabel, !(info.NeverIncludeGroupPrefix && first));
                    }
                    else
                    {
                        AddAvailableAttributesRecursive(result, propertyGroup.Attributes, groupName, contextLabel, parentPrefix, contextHelpTextLabel, !(info.NeverIncludeGroupPrefix && first));
                    }
                }

                // Prefixes build up with ": ", so a top-level "Owner" whose child is "Address"
                // passes "Owner" to the child and "Owner: Address" to the grandchildren.
                string childPrefix = string.IsNullOrEmpty(parentPrefix) ? string.Empty : $"{parentPrefix}: ";
                childPrefix += $"{info.Prefix}";

                // The related mappers are read through RelatedPropertiesMappersNoneReqursive, and
                // this method supplies the recursion itself.
                AddAttributesRecursive(result, info.Mapper.RelatedPropertiesMappersNoneReqursive, childPrefix, false, onlyAddDbAttributeColumns, addToGroupName ?? info.Prefix?.ToString());
            }
        }

        private void AddAvailableAttributesRecursive(ICollection<AttributeDescriptor> result, IEnumerable<AttributeDefinition> attributes, string groupName = null, string labelPrefix = null, string parentContext = null, string labelHelpTextPrefix = null, bool includeLabelPrefix = true)
        {
            // Attributes whose data type is Hidden are never turned into columns.
            foreach (AttributeDefinition attr in attributes.Where(a => a?.AttributeType?.DataType != AttributeDataType.Hidden))
            {
                // A null group name falls back to the attribute's own AttributeGroup.
                AttributeDescriptor column = new AttributeDescriptor(attr, this.Mapper.TargetType, groupName ?? attr.AttributeGroup, attr.Label, attr.LongLabel, labelPrefix, includeLabelPrefix, parentContext, labelHelpTextPrefix);
                // The check must run before Add, or the column would match itself as a duplicate.
                this.CheckForDuplicatesAndUpdateLabel(column, result);
                result.Add(column);
            }
        }

        private void CheckForDuplicatesAndUpdateLabel(ICompactAttributeDescriptor column, IEnumerable<ICompactAttributeDescriptor> existingColumns)
        {
            string currentLabel = column.Label;

            // Label matching is culture-sensitive and case-sensitive, and only the first earlier
            // match is examined.
            ICompactAttributeDescriptor firstAvailableAttribute = existingColumns.FirstOrDefault(x => x.Label.Equals(currentLabel, StringComparison.CurrentCulture));

            if (firstAvailableAttribute != null)
            {
                // Equal extended labels cannot tell the columns apart, so a number is appended
                // instead: with one earlier "Name", the new column gets postfix "2".
                if (string.Equals(column.ExtendedLabel, firstAvailableAttribute.ExtendedLabel, StringComparison.Ordinal))
                {
                    // The count includes every earlier label that starts with the current one, not
                    // just exact matches.
                    column.SetLabelPostFix(string.Format("{0}", (existingColumns.Count(x => x.Label.StartsWith(currentLabel)) + 1)));
                }
                else
                {
                    // Different extended labels can tell them apart, so both the new and the
                    // earlier column switch to their extended labels.
                    column.UseExtendedLabel(true);
                    firstAvailableAttribute.UseExtendedLabel(true);
                }
            }
        }
    }
}
