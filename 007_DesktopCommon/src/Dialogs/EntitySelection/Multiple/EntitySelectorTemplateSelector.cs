/*
 * Picks the WPF data template for a view model according to how many inner selectors it reports.
 * In the designer it defers to the base selector. At runtime it requires an IHaveInnerSelectors
 * item.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    public class EntitySelectorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MultiEntitySelectorTemplate { get; set; }
        public DataTemplate SingleEntitySelectorTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The designer supplies items that are not real view models, so the runtime checks
            // below are skipped there.
            if (IsInDesignMode())
            {
                return base.SelectTemplate(item, container);
            }

            var vm = item as IHaveInnerSelectors;
            // A cast with "as" yields null for any other item type, which throws here before the
            // switch is reached.
            ThrowIfUsedInWrongViewModel(vm);

            // A count of 0 gives no template, 1 gives the single selector template, and 2 or more
            // throws.
            switch (vm.SelectorCount)
            {
                case 0:
                    return null;
                case 1:
                    return SingleEntitySelectorTemplate;
                default:
                    throw new NotImplementedException("Support for multiple entity selectors not implemented.");
            }
        }

        private static void ThrowIfUsedInWrongViewModel(IHaveInnerSelectors vm)
        {
            if (vm == null)
            {
                throw new InvalidOperationException("This template selector can only be used in the SelectorsViewModel");
            }
        }

        private static bool IsInDesignMode()
        {
            // The default value of this property's metadata is true only when running inside the
            // designer.
            return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
        }
    }
}
