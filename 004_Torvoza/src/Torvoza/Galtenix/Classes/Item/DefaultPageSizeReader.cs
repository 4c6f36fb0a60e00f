/*
 * Reads the default list page size through an injected registry provider, giving ReadInt the key
 * DefaultListPageSize and 100 as its default value.
 */
using Desktop.Common.Registry;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DefaultPageSizeReader
    {
        const int DEFAULT_PAGE_SIZE = 100;
        readonly IRegistryProvider registryProvider;

        public DefaultPageSizeReader(IRegistryProvider registryProvider)
        {
            this.registryProvider = registryProvider;
        }

        public int ReadListSize()
        {
            return registryProvider.ReadInt(Desktop.Common.Registry.Registry.Key.DefaultListPageSize, DEFAULT_PAGE_SIZE);
        }
    }
}
