/*
 * Keeps one grid column per attribute definition and hands the set on to the grid.
 * AddAvailableColumns fills the dictionary and tells apart columns whose labels clash.
 * SetDefaultColumn switches chosen columns on by default and gives each a position.
 * GetColumnDefinitions wraps the current columns in a manager under a key. GetCurrentDbAttributes
 * maps the included columns back to database attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Frontend.Infrastructure;
using System.Windows;

namespace Frontend.Controls.WPF.GridListView.Builders
{
    public abstract class AttributeDefinitionGridListColumnBuilderBase
    {
        public IEnumerable<AttributeGridListViewColumnDefinition> ColumnDefinitions
        {
            get { return this.columns.Values; }
        }

        /// <summary>
        /// Each attribute definition has at most one column, because AddAvailableColumns skips
        /// definitions already present. A direct AddColumn with an existing key throws.
        /// </summary>
        private readonly Dictionary<AttributeDefinition, AttributeGridListViewColumnDefinition> columns = new Dictionary<AttributeDefinition, AttributeGridListViewColumnDefinition>();

        protected AttributeDefinitionGridListColumnBuilderBase()
        {
        }

        public abstract void SetDefaultColumnFromPropertyPath(string path, int? width = null, DataTemplate customTemplate = null);

        public GridListViewColumnDefinitionsManager GetColumnDefinitions(string key)
        {
            return new GridListViewColumnDefinitionsManager(this.columns.Values, key);
        }

        public void AddColumn(AttributeDefinition attributeDefinition, AttributeGridListViewColumnDefinition columnDefinition)
        {
            this.columns.Add(attributeDefinition, columnDefinition);
        }

        public virtual IGridListViewColumnDefinition GetColumnForAttributeDefinition(AttributeDefinition def)
        {
            // Returns null when the definition has no column yet. AddAvailableColumns relies on
            // this to find duplicates.
            return this.columns.ContainsKey(def) ? this.columns[def] : null;
        }

        /// <summary>
        /// The column must not be null, since its properties are set with no check.
        /// </summary>
        public void SetDefaultColumn(IGridListViewColumnDefinition column, int? width = null)
        {
            column.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;

            if (width.HasValue)
            {
                column.DefaultWidth = width.Value;
            }

            // The position is the count of columns reporting IsIncluded, read after this column's
            // include option is set. So the order of calls decides the order of the default
            // positions.
            column.DefaultPosition = ColumnDefinitions.Count(c => c.IsIncluded);
        }

        public void AddAvailableColumns(IEnumerable<AttributeDefinition> attributes, string itemPath = null,
            string groupName = null, string groupNamePrefix = null, string labelPrefix = null,
            string parentContext = null, string labelHelpTextPrefix = null, bool includeLabelPrefix = true)
        {
            foreach (AttributeDefinition def in attributes)
            {
                string currentLabel;

                // Image attributes, file controls, attributes with neither a label nor a long
                // label, and attributes that already have a column get no column.
                if (def.AttributeType.DataType == AttributeDataType.Image || def.ControlType == ControlType.File ||
                    (string.IsNullOrEmpty(def.Label) && string.IsNullOrEmpty(def.LongLabel)) ||
                    GetColumnForAttributeDefinition(def) != null)
                {
                    continue;
                }

                string newLabelPrefix = labelPrefix;

                AttributeGridListViewColumnDefinition definition = AttributeGridListViewColumnDefinition.CreateFromDefinitionWithoutContext(def, groupName, groupNamePrefix,
                    newLabelPrefix, parentContext, itemPath, labelHelpTextPrefix: labelHelpTextPrefix);

                definition.UseExtendedLabel(includeLabelPrefix);
                currentLabel = definition.Label;

                // Finds the first existing column with the same label as the new one.
                AttributeGridListViewColumnDefinition update =
                    this.columns.Where(x => x.Value.Label.Equals(currentLabel)).Select(y => y.Value)
                        .FirstOrDefault();

                if (update != null)
                {
                    // update the existing definition's Column Header so that both are displayed distictly from the other
                    if (string.Equals(definition.ColumnHelpText, update.ColumnHelpText))
                    {
                        // if lable and description are identical, add a (counter) to the end
                        definition.Label =
                            definition.Label += string.Format(" {0}",
                                this.columns.Where(x => x.Value.Label.StartsWith(currentLabel)).Count() + 1);
                    }
                    else
                    {
                        // show the extended in both these cases
                        definition.UseExtendedLabel(true);
                        update.UseExtendedLabel(true);
                    }

                }

                this.AddColumn(def, definition);
            }

        }

        public List<DbAttributeDefinition> GetCurrentDbAttributes()
        {
            // Takes included columns whose key is a database attribute, adds the dependent
            // definitions of included keys that have them, and Union drops any duplicates.
            return this.columns.Where(e=>e.Value.IsIncluded).Select(e => e.Key).OfType<DbAttributeDefinition>().Union
                (this.columns.Where(e => e.Value.IsIncluded).Select(e => e.Key).OfType<IHasDependentDbAttributeDefinitions>().SelectMany(def => def.DependentDefinitions)).ToList();
        }
    }
}
