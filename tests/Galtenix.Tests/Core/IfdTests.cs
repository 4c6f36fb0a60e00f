using System.Linq;
using System.ServiceModel;
using Torvoza.Galtenix.Ifd;
using Vo.ProjectLibrary;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// Job D40 (IFD concept lookup): 061's IFDWebServiceWrapper over 004's IFD client and 060's IFD tree items,
    /// against a stand-in service on 127.0.0.1. The wrapper's Login makes the client at the service's internet
    /// address, so the test makes the same client at the stand-in's and logs in through it. A tree node's expansion
    /// (getChildrenConcepts) isn't run: its request holds IfdRelationshipTypeEnum, whose values the tree names nowhere,
    /// and Mono's XmlSerializer can't map an enum without values.
    /// </summary>
    public class IfdTests
    {
        private sealed class LocalIfdWrapper : Vo.Library.IFDWebServiceWrapper
        {
            public string LoginAt(string url, string email, string password)
            {
                oService = new IfdWebService(new BasicHttpBinding(), new EndpointAddress(url));
                return oService.loginSimple(email, password);
            }
        }

        [Fact]
        public void Subjects_are_searched_in_the_chosen_language()
        {
            using (var service = new IfdServiceStandIn())
            {
                var wrapper = new LocalIfdWrapper();
                Assert.Equal("session-1", wrapper.LoginAt(service.Url, "kari@example.org", "secret"));

                // The database's language as the service names it, English when the service doesn't offer it.
                Assert.Equal("nb-NO", wrapper.GetDefaultLanguage("NO"));
                Assert.Equal("en", wrapper.GetDefaultLanguage("de"));
                wrapper.SetLanguage("nb-NO");

                // No hits is an empty list (IFDSearchWindow then puts the focus back on the search text).
                var none = wrapper.SearchSubjects("nothing");
                Assert.Equal(0, (int)VulcanRTFuncs.Functions.ALen(none));
                var found = wrapper.SearchSubjects("wall");
                Assert.Equal(1, (int)VulcanRTFuncs.Functions.ALen(found));
                var search = service.Calls.Last();
                Assert.Equal("searchForConcepts", search.Name.LocalName);
                Assert.Equal("session-1", (string)search.Elements().Single(e => e.Name.LocalName == "session_id"));
                Assert.Equal("SUBJECT", search.Elements().Single(e => e.Name.LocalName == "concept_types").Value);
                Assert.Contains("nb-NO", search.Elements().Single(e => e.Name.LocalName == "languages").Value);

                var wall = new IFDLevelItem(__Usual.ToObject(found.__GetElement(0)), null);
                Assert.Equal("Wall, Vegg", wall.Label);
                Assert.Equal("about Wall", wall.Description);
                Assert.Equal("g-wall", wall.StrId);
            }
        }
    }
}
