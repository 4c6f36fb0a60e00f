/*
 * Chooses the template for an attribute row in the view: rows with IsExtended set get
 * MultiAttributeDataTemplate, other rows SingleAttributeDataTemplate, and items that are not row
 * view models get null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Integration.Office.Import
{
    public class ImportAttributesRowTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SingleAttributeDataTemplate { get; set; }

        public DataTemplate MultiAttributeDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ImportAttributesRowViewModel rowVm)
            {
                return rowVm.IsExtended
                    ? MultiAttributeDataTemplate
                    : SingleAttributeDataTemplate;
            }
            return null;
        }
    }
}
