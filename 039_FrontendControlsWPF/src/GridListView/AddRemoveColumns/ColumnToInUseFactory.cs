/*
 * Turns grid column definitions into included-attribute objects by matching each definition's
 * StringId against the provider's flat list of available attributes. Matches that are descriptor
 * attributes become IncludedGridDescriptorAttribute. These prefer a descriptor looked up from the
 * provider's DescriptorBuilder over the one already on the match. All other matches become
 * IncludedGridCustomAttribute. Width, data format, positions and the mandatory flag come from the
 * column definition in every branch.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    internal class ColumnToInUseFactory
    {
        private readonly IAttributeDataProvider dataProvider;
        /// <summary>
        /// Taken from the provider once at construction and may be null, in which case every
        /// descriptor match in Translate uses the fallback branch.
        /// </summary>
        private readonly global::Infrastructure.ORM.Property.IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder;

        public ColumnToInUseFactory(IAttributeDataProvider dataProvider)
        {
            this.dataProvider = dataProvider;
            descriptorBuilder = dataProvider.DescriptorBuilder;
        }

        internal IIncludedAttribute Translate(IGridListViewColumnDefinition visibleColumn)
        {
            // Wraps the column in a one-element array and takes the first result; if no available
            // attribute matched and the column was skipped, the empty result makes First throw
            // InvalidOperationException.
            return Translate(new[] {visibleColumn}).First();
        }

        internal IEnumerable<IIncludedAttribute> Translate(IEnumerable<IGridListViewColumnDefinition> visibleColumns)
        {
            // Materialized once per call, so the lookup for each column scans a list instead of
            // enumerating the provider's result again.
            var allAvailableColumns = dataProvider.GetAllAvailableAttributesAsFlatList().ToList();
            var newColumns = new List<IIncludedGridAttribute>();
            foreach (var gridListViewColumnDefinition in visibleColumns)
            {
                // SingleOrDefault throws if two available attributes match the same StringId, and
                // gives null when none matches.
                var currentColumn = allAvailableColumns
                    .Where(attribute => attribute.StringId.TechnicalEquals(gridListViewColumnDefinition.StringId))
                    .AsList()
                    .SingleOrDefault();
                if (currentColumn == null)
                {
                    // When DebugBuild returns true an unmatched column throws; otherwise it is
                    // skipped and the result has fewer entries than the input.
                    if (GaltenixInfo.DebugBuild())
                    {
                        throw new System.ArgumentException("Unable to find the current column in the list of all available columns. This probably means a list is mis-configured.");
                    }
                    continue;
                }

                var descriptorAttribute = currentColumn as IDescriptorAttribute;
                if (descriptorAttribute != null)
                {
                    // The null-conditional call makes a missing builder yield null, which selects
                    // the else branch below.
                    var attributeDescriptor =  descriptorBuilder?.GetAttributeDescriptorByStringId(descriptorAttribute.StringId);
                    IncludedGridDescriptorAttribute attribute;
                    if (attributeDescriptor != null)
                    {
                        // Id, group, label and descriptor come from the builder's descriptor, but
                        // the help text still comes from the matched attribute.
                        attribute = new IncludedGridDescriptorAttribute(
                                attributeDescriptor.StringId,
                                attributeDescriptor.GroupName,
                                descriptorAttribute.HelpText,
                                attributeDescriptor.Label,
                                attributeDescriptor,
                                gridListViewColumnDefinition.DataFormat,
                                gridListViewColumnDefinition.CurrentWidth,
                                IsMandatory(gridListViewColumnDefinition))
                        {
                            CurrentPosition = gridListViewColumnDefinition.CurrentPosition,
                            DefaultPosition = gridListViewColumnDefinition.DefaultPosition
                        };
                    }
                    else
                    {
                        // Fallback: the id comes from the column definition and the rest from the
                        // matched attribute and its own AttributeDescriptor.
                        attribute = new IncludedGridDescriptorAttribute(
                                gridListViewColumnDefinition.StringId,
                                descriptorAttribute.GroupName,
                                descriptorAttribute.HelpText,
                                descriptorAttribute.Label,
                                descriptorAttribute.AttributeDescriptor,
                                gridListViewColumnDefinition.DataFormat,
                                gridListViewColumnDefinition.CurrentWidth,
                                IsMandatory(gridListViewColumnDefinition))
                        {
                            CurrentPosition = gridListViewColumnDefinition.CurrentPosition,
                            DefaultPosition = gridListViewColumnDefinition.DefaultPosition
                        };
                    }
                    
                    newColumns.Add(attribute);
                }
                else
                {
                    newColumns.Add(new IncludedGridCustomAttribute(
                        gridListViewColumnDefinition.StringId,
                        currentColumn.GroupName,
                        currentColumn.HelpText,
                        currentColumn.Label,
                        gridListViewColumnDefinition.DataFormat, gridListViewColumnDefinition.CurrentWidth,
                        IsMandatory(gridListViewColumnDefinition))
                    {
                        CurrentPosition = gridListViewColumnDefinition.CurrentPosition,
                        DefaultPosition = gridListViewColumnDefinition.DefaultPosition
                    });
                }
            }
            // The list is built eagerly, so later changes in the provider do not alter the
            // returned columns.
            return newColumns;
        }

        private static bool IsMandatory(IGridListViewColumnDefinition gridListViewColumnDefinition)
        {
            // Both MANDATORY and MANDATORY_INTERNAL count as mandatory; the optional options give
            // false.
            return gridListViewColumnDefinition.IncludeOption == ListViewColumnIncludeOption.MANDATORY
                || gridListViewColumnDefinition.IncludeOption == ListViewColumnIncludeOption.MANDATORY_INTERNAL;
        }
    }
}
