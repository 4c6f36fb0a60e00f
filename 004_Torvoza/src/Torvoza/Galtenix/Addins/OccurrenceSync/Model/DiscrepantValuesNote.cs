/*
 * Renders a text table of the parameter values that differ between groups of external items, with
 * one row per group. Each read of InvolvedGroupsOfInstances regroups the items by the relevant
 * attributes, and column widths are recomputed from those groups on every render. AsString writes
 * an indented header line and then one row per group, each built by GetSingleRow.
 * AddDiscrepantAttribute grows the shared attribute list, which adds a column on the next render.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Infrastructure;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing.OccurrenceSyncing;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    ///     Special string to describe discrepant values that were found during comparison and could not be exported.
    /// </summary>
    public class DiscrepantValuesNote
    {
        private const string Header = "Several parameters were not exported from the model, because they had different values. The occurrence has to be split in order to store the values in galteNix";
        private readonly IList<IExternalAttributeDefinition> relevantAttributes;
        private readonly IList<IReadOnlyExternalItem> relevantExternalItems;

        public DiscrepantValuesNote(IEnumerable<IExternalAttributeDefinition> relevantAttributes,
            IEnumerable<IReadOnlyExternalItem> relevantExternalItems)
        {
            // Keeps the caller's list object when it already is one, so AddDiscrepantAttribute
            // adds to that same list; any other sequence is copied once.
            this.relevantAttributes = relevantAttributes as IList<IExternalAttributeDefinition> ??
                                      relevantAttributes.ToList();
            this.relevantExternalItems = relevantExternalItems as IList<IReadOnlyExternalItem> ??
                                         relevantExternalItems.ToList();
        }

        /// <summary>
        /// When true, quantities, labels and attribute cells are written without padding to their
        /// column widths.
        /// </summary>
        public bool DisablePadding { get; set; }

        /// <summary>
        /// Each column is as wide as the longest 'Label = "value"' text over all groups; e.g. cells
        /// 'Color = "red"' (13 characters) and 'Color = "blue"' (14) give 14. Max throws on an
        /// empty sequence, so this is only read after AsString has found at least one group.
        /// </summary>
        private IEnumerable<AttributeColumnDefinition> AttributeColumns
        {
            get
            {
                return relevantAttributes.Select(a => new AttributeColumnDefinition
                {
                    Attribute = a,
                    ColumnWidth =
                        InvolvedGroupsOfInstances.Select(g => new ExternalItemParameterWrapper(g, a))
                            .Max(cell => cell.FullLength)
                });
            }
        }

        /// <summary>
        /// Widest group label, used to right-pad labels so the colons line up.
        /// </summary>
        private int ColumnWidthLabel
        {
            get { return InvolvedGroupsOfInstances.Max(g => g.Label.Length); }
        }

        /// <summary>
        /// Digit count of the longest quantity in invariant culture, used to left-pad quantities;
        /// e.g. quantities 7 and 12 give 2.
        /// </summary>
        private int ColumnWidthQuantity
        {
            get { return InvolvedGroupsOfInstances.Max(g => g.Quantity.ToString(CultureInfo.InvariantCulture).Length); }
        }

        /// <summary>
        /// Not cached: every access calls ExtractGroups again on the stored items and attributes.
        /// </summary>
        private IEnumerable<IGroupOfInstancesByParameters> InvolvedGroupsOfInstances
        {
            get
            {
                return GroupOfItemsByParameters<IReadOnlyExternalItem>.ExtractGroups(relevantExternalItems, relevantAttributes, null, false);
            }
        }

        /// <summary>
        /// Returns the same note so calls can be chained.
        /// </summary>
        public DiscrepantValuesNote AddDiscrepantAttribute(IExternalAttributeDefinition attribute)
        {
            relevantAttributes.Add(attribute);
            return this;
        }

        /// <summary>
        /// Returns an empty string when there are no groups. Otherwise the header ends with ':' and
        /// a line break, rows are indented one level deeper and joined with '\n', and the block
        /// ends with a line break; e.g. level 1 and step 2 put 2 spaces before the header and 4
        /// before each row.
        /// </summary>
        public string AsString(byte indentLevel, byte indentStep)
        {
            var builder = new StringBuilder();
            if (!InvolvedGroupsOfInstances.Any())
            {
                return string.Empty;
            }

            return builder.Append(new string(' ', indentLevel * indentStep))
                .Append(Header).AppendLine(":")
                .AppendLine(InvolvedGroupsOfInstances.Select(GetSingleRow)
                    .Select(row => new string(' ', (indentLevel + 1) * indentStep) + row)
                    .Aggregate((accumulator, iterator) => accumulator + "\n" + iterator)).ToString();
        }

        /// <summary>
        /// Builds 'quantity label: cells' with the quantity right-aligned and the label
        /// left-aligned; e.g. quantity width 2 and label width 5 turn 3 and 'Chair' into ' 3 Chair:
        /// ...'. A group with quantity 0 or less, or a note with no attributes, gives an empty row.
        /// </summary>
        private string GetSingleRow(IGroupOfInstancesByParameters groupOfInstancesRow)
        {
            if (groupOfInstancesRow.Quantity > 0 && AttributeColumns.Any())
            {
                var remainingBuilder = new StringBuilder();
                int remainingLength = 0;

                string separator = string.Empty;
                foreach (AttributeColumnDefinition attributeDefinitionColumn in AttributeColumns)
                {
                    IExternalAttributeDefinition attribute = attributeDefinitionColumn.Attribute;
                    int columnWidth = attributeDefinitionColumn.ColumnWidth;

                    var externalItemParameter = new ExternalItemParameterWrapper(groupOfInstancesRow, attribute);

                    string valueString = externalItemParameter.ToString();

                    // The padding left by the previous cell is written before the next one, after
                    // the separating space, so the last cell has no trailing spaces. Example: width
                    // 10 and a 6-character cell put 1 + 4 spaces before the next cell.
                    remainingBuilder
                        .Append(separator)
                        .Append(new string(' ', remainingLength))
                        .Append(valueString);

                    // Zero when padding is off or the value already fills or exceeds its column
                    // width.
                    remainingLength = !DisablePadding && columnWidth > valueString.Length
                        ? columnWidth - valueString.Length
                        : 0;
                    separator = " ";
                }

                return string.Format(
                    "{0} {1}: {2}",
                    groupOfInstancesRow.Quantity.ToString(CultureInfo.InvariantCulture).PadLeft(
                        !DisablePadding ? ColumnWidthQuantity : 0),
                    groupOfInstancesRow.Label.PadRight(!DisablePadding ? ColumnWidthLabel : 0),
                    remainingBuilder);
            }
            return string.Empty;
        }

        /// <summary>
        /// Pairs an attribute with the width of its column.
        /// </summary>
        private class AttributeColumnDefinition
        {
            public IExternalAttributeDefinition Attribute { get; set; }
            public int ColumnWidth { get; set; }
        }

        /// <summary>
        /// Reads one attribute's value from a group and formats it as 'Label = "value"'.
        /// </summary>
        private class ExternalItemParameterWrapper : IEquatable<ExternalItemParameterWrapper>
        {
            private readonly object value;
            private readonly IExternalAttributeDefinition attributeDefinition;

            public ExternalItemParameterWrapper(IGroupOfInstancesByParameters externalItem,
                IExternalAttributeDefinition attribute)
            {
                value = externalItem.GetElementValue(attribute);
                attributeDefinition = attribute;
            }

            public int FullLength
            {
                get { return ToString().Length; }
            }

            public string AsPaddedString(int templateSize, bool toRight = false)
            {
                string result = ToString();
                return toRight ? result.PadRight(templateSize) : result.PadLeft(templateSize);
            }

            /// <summary>
            /// Equal when the attribute definitions are equal and the values are equal by
            /// object.Equals, which also compares null values without throwing.
            /// </summary>
            public bool Equals(ExternalItemParameterWrapper other)
            {
                if (ReferenceEquals(other, null))
                {
                    return false;
                }
                return attributeDefinition.Equals(other.attributeDefinition) && Equals(value, other.value);
            }

            public override string ToString()
            {
                // A null value formats as empty quotes, e.g. 'Color = ""'.
                return string.Format("{0} = \"{1}\"", attributeDefinition.Label, value);
            }
        }
    }
}
