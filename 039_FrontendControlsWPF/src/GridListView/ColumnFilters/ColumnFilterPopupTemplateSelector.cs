/*
 * Picks the popup template for a column filter by the filter view model's runtime type, with one
 * settable template property per filter kind. A null item gets no template.
 */
using Infrastructure.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace Frontend.Controls.WPF.GridListView.ColumnFilters
{
    public class ColumnFilterPopupTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StringTemplate { get; set; }

        public DataTemplate BooleanSingleSelectTemplate { get; set; }

        public DataTemplate NumericTemplate { get; set; }

        public DataTemplate MultiSelectTemplate { get; set; }

        public DataTemplate DateTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            // Stays null unless one of the case actions runs, and then holds the template for the
            // matched filter type.
            DataTemplate templateToReturn = null;
            new SimpleTypeSwitch()
                .Case<StringColumnFilterViewModel>(() => { templateToReturn = StringTemplate; })
                .Case<BooleanSingleSelectColumnFilterViewModel>(() => { templateToReturn = BooleanSingleSelectTemplate; })
                .Case<NumericColumnFilterViewModel>(() => { templateToReturn = NumericTemplate; })
                .Case<MultiSelectFilterViewmodel>(() => { templateToReturn = MultiSelectTemplate; })
                .Case<DateColumnFilterViewModel>(() => { templateToReturn = DateTemplate; })
                .Switch(item.GetType(), "SelectTemplate");
            
            return templateToReturn;
        }
    }
}
