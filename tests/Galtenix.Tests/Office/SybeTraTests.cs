/*
 * Checks that SybeTra proxies resolve their target through Reflection.LoadedAssemblies. The
 * constructor registers the application assembly under "Language.dll" before each test, so the
 * static Language proxy forwards its calls to the real type. A proxy whose type is in no
 * registered assembly throws TypeNotFoundException.
 */
using SybeTra;
using Xunit;

namespace Galtenix.Tests.Office
{
    // The SybeTra proxies (063) hand calls from the VO side on to the application's own types.
    public class SybeTraTests
    {
        public SybeTraTests()
        {
            Reflection.LoadedAssemblies["Language.dll"] = typeof(global::Languages.Language).Assembly;
        }

        [Fact]
        public void Static_proxy_calls_the_application_type_of_the_same_name()
        {
            Assert.Equal("Room 101", SybeTra.Languages.Language.GetLang("Room {0}", 101));
            Assert.Equal("Room", SybeTra.Languages.Language.GetLang("Room"));
        }

        [Fact]
        public void A_proxy_whose_type_is_not_loaded_fails_with_TypeNotFoundException()
        {
            var error = Assert.Throws<TypeNotFoundException>(() => new SybeTra.Torvoza.Galtenix.SQL.cSQLConnection());
            Assert.Contains("Torvoza.Galtenix.SQL.cSQLConnection", error.Message);
        }
    }
}
