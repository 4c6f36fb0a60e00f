/*
 * Saves displayable property providers and reports whether anything changed: one provider saves
 * itself, while several are saved together by handing the whole list to the first provider.
 */
namespace Desktop.Common.Property
{
    using System.Collections.Generic;
    using System.Linq;
    using Frontend.Controls.WPF.Property;

    public class DisplayablePropertyProviderSaver
    {
        public bool Save(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            bool hasChanged = false;

            // Materializes the sequence once so that Count and First do not enumerate it twice.
            var providerList = providers as IList<IDisplayablePropertiesProvider> ?? providers.ToList();
            if (providerList.Count == 1)
            {
                hasChanged = providerList.First().Save();
            }
            else
            {
                // An empty input also reaches this branch, where First throws
                // InvalidOperationException.
                hasChanged |= providerList.First().SaveMultiple(providerList);
            }

            return hasChanged;
        }
    }
}
