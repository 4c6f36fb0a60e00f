/*
 * Picks a row's border brush by the exact runtime type of its data. Light gray marks rows holding
 * one of the three instance-level types. Any other data, a null row and a row without data all get
 * the brush parsed from the hex string.
 */
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Galtenix.Components.UI.Views.Converters
{
    public class ListViewRowItemBorderBrushConverter : IValueConverter
    {
        readonly List<Type> instanceLevelDataObjectTypes = new List<Type>
        {
            typeof(NotLinkedInstance),
            typeof(LinkedInstance),
            typeof(OtherTypeInstance)
        };
        /// <summary>
        /// BrushConverter parses the hex text once per converter instance, and the cast expects the
        /// solid brush it yields for a colour string.
        /// </summary>
        readonly SolidColorBrush defaultBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFF16126"));
        readonly SolidColorBrush instanceLevelBrush = Brushes.LightGray;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ListViewRow listViewRow = value as ListViewRow;
            if (listViewRow == null || listViewRow.Data == null)
            {
                return defaultBrush;
            }
            Type dataObjectType = listViewRow.Data.GetType();
            // List.Contains compares Type objects for equality, so only the three listed types
            // match; a subclass of LinkedInstance would get the default brush.
            if (!instanceLevelDataObjectTypes.Contains(dataObjectType))
            {
                return defaultBrush;
            }
            return instanceLevelBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
