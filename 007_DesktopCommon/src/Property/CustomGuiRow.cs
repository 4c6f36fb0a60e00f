/*
 * Pairs a set of property definitions with a custom user control as one properties row; the
 * extension methods build such a row either from a definitions sequence or from an existing row.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Frontend.Controls.WPF.Property;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using JetBrains.Annotations;

namespace Desktop.Common.Property
{
    public class CustomGuiRow : IDisplayablePropertiesRow
    {
        public CustomGuiRow(IEnumerable<IDisplayablePropertyDefinition> defs, UserControl userControl)
        {
            UserControl = userControl;
            Fields = defs.CopyList();
        }

        [UsedImplicitly]
        public List<IDisplayablePropertyDefinition> Fields { get; }
        public UserControl UserControl { get; }
    }

    public static class DisplablayablePropertiesRowExtensions
    {
        public static IDisplayablePropertiesRow WithCustomContent(this IDisplayablePropertiesRow row, UserControl userControl)
        {
            // Keeps only the given row's Fields; whatever else that row displayed is replaced by
            // the user control.
            return WithCustomContent(row.Fields, userControl);
        }
        public static IDisplayablePropertiesRow WithCustomContent(this IEnumerable<IDisplayablePropertyDefinition> attributeDefinitions, UserControl userControl)
        {
            return new CustomGuiRow(attributeDefinitions, userControl);
        }


    }
}
