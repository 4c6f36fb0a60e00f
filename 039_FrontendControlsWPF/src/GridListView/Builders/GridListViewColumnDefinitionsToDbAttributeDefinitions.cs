/*
 * WPF value converter that turns a sequence of grid column definitions into a flat list of
 * database attribute definitions for binding. Only attribute-backed columns contribute, and each
 * of them may expand into several entries through ToDbAttributes. Other column kinds are skipped,
 * and the conversion works in one direction only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Frontend.Controls.WPF.GridListView.Builders
{
    public class GridListViewColumnDefinitionsToDbAttributeDefinitions : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that was already converted is passed straight through, so feeding the result
            // in again does not rebuild it.
            if (value is List<DbAttributeDefinition>)
            {
                return value; //already done
            }

            // Any value that is neither a converted list nor a column sequence ends up null here,
            // and yields an empty list.
            var allAttributes = value as IEnumerable<IGridListViewColumnDefinition>;
            var attributes = new List<DbAttributeDefinition>();
            if (allAttributes == null)
            {
                return attributes;
            }
            foreach (var attributeColumn in allAttributes)
            {
                // Column definitions of any other type have no attribute definition and add
                // nothing to the list.
                if (attributeColumn is AttributeGridListViewColumnDefinition)
                {
                    var attributeDefinition = (attributeColumn as AttributeGridListViewColumnDefinition).AttributeDefinition;
                    attributes.AddRange(attributeDefinition.ToDbAttributes());
                }
            }

            return attributes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
