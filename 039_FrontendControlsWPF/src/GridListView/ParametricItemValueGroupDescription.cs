using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
namespace Frontend.Controls.WPF.GridListView
{
    using System;
    using System.ComponentModel;


    /// <summary>
    /// Groups a parametric item by a specified GroupAttributeDefinition
    /// </summary>
    public class ParametricItemValueGroupDescription : GroupDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParametricItemValueGroupDescription"/> class.
        /// </summary>
        /// <param name="definition">The definition.</param>
        /// <exception cref="System.ArgumentNullException">definition</exception>
        public ParametricItemValueGroupDescription(AttributeDefinition definition)
        {
            // A null definition throws ArgumentNullException here instead of failing later during
            // grouping.
            definition.ThrowIfNull(nameof(definition));
            this.definition = definition;
        }

        /// <summary>
        /// The definition
        /// </summary>
        private readonly AttributeDefinition definition;

        /// <summary>
        /// When implemented in a derived class, returns the group name for the specified item.
        /// </summary>
        /// <param name="item">The item whose group name is returned.</param>
        /// <param name="level">The level of grouping.  Grouping levels are zero-based.</param>
        /// <param name="culture">The culture to use.</param>
        /// <returns>
        /// An object that represents the group that the specified item belongs to.
        /// </returns>
        public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture)
        {
            // Level and culture are ignored, so an item gets the same group name at every grouping
            // level. Items that are not a DbParametricItem yield null.
            return (item as DbParametricItem)?.GetValue(this.definition);
        }
    }
}
