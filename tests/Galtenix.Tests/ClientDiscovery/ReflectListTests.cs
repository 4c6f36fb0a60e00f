extern alias client;
using System.Linq;
using Infrastructure.Framework.Configuration.Assemblies;
using Infrastructure.Framework.Execution;
using Infrastructure.Modules;
using Infrastructure.TypeDiscovery;
using Torvoza.Galtenix;
using Xunit;

namespace Galtenix.Tests.ClientDiscovery
{
    // D1 (and the lists of D5-D12 behind it): the client's start (BootStrapper.Run) discovers types only in the
    // assemblies DesktopClientConfiguration names, and registers every INeedToRegisterItemPropertyMappers it finds.
    // 004's CsLibraryRegistrations holds the property mappers of Article, Room, Occurrence, Product, RoomLevel,
    // System ... (no other registrator has them), so the list names 004's assembly: CsLibrary.dll.
    public class ReflectListTests
    {
        [Fact]
        public void The_client_reflect_list_reaches_004s_item_property_mapper_registrations()
        {
            Assert.NotNull(typeof(CsLibraryRegistrations).Assembly); // loaded, as the client's own references load it
            var rule = new AssembliesConfigurationBuilder();
            rule.Include(client::Galtenix.Client.Warmup.DesktopClientConfiguration.NamesOfAssembliesToReflect);
            var provider = new AssemblyProvider(new ICanProvideAssemblies[] { new AppDomainAssemblyProvider() }, rule);
            var discoverer = new TypeDiscoverer(new Assemblies(provider), new TypeFinder(), provider.ContractToImplementorsMap);

            Assert.Contains(typeof(CsLibraryRegistrations), discoverer.FindMultiple<INeedToRegisterItemPropertyMappers>().ToList());
        }
    }
}
