extern alias client;
using Infrastructure.Framework.Configuration.Assemblies;
using Torvoza.Galtenix;
using Xunit;

namespace Galtenix.Tests.ClientDiscovery
{
    // The client's start (BootStrapper.Run) discovers types only in the
    // assemblies DesktopClientConfiguration names, and registers every INeedToRegisterItemPropertyMappers it finds.
    // 004's CsLibraryRegistrations holds the property mappers of Article, Room, Occurrence, Product, RoomLevel,
    // System ... (no other registrator has them), so the list names 004's assembly: CsLibrary.dll. (The discoverer's
    // scan itself is not run here: under Mono it leaves the WPF-bound types it touches unloadable for later tests.)
    public class ReflectListTests
    {
        [Fact]
        public void The_client_reflect_list_reaches_004s_item_property_mapper_registrations()
        {
            var rule = new AssembliesConfigurationBuilder();
            rule.Include(client::Galtenix.Client.Warmup.DesktopClientConfiguration.NamesOfAssembliesToReflect);

            Assert.True(rule.ShouldInclude(typeof(CsLibraryRegistrations).Assembly.GetName().Name));
        }
    }
}
