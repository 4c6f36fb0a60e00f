using System.Collections.Generic;
using System.ServiceModel;
using IfdService;
using Torvoza.Galtenix.Ifd;
using Vo.ProjectLibrary;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// IFD concept lookup: 061's IFDWebServiceWrapper over 004's IFD client and 060's IFD rows, against
    /// the IFD stand-in (stubs/IfdService) on 127.0.0.1 searching the concept list it is given. The wrapper's Login
    /// makes the client at the service's internet address, so the test makes the same client at the stand-in's and
    /// logs in through it. IFDChooseDialog and its search tab (as FieldEditorPropWindow.IFDGuidButton makes them)
    /// can't be made under Mono: DBItemChooseDialog's Init casts its project to Project, whose base ProjectBase
    /// holds a WPF ImageSource field (PresentationCore), so the JIT stops there. A tree node's expansion (getChildrenConcepts) isn't run: its request
    /// holds IfdRelationshipTypeEnum, whose values the tree names nowhere, and Mono's XmlSerializer can't map an
    /// enum without values.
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
        public void Concepts_are_searched_in_the_chosen_language_and_the_hit_is_the_chosen_concept()
        {
            var concepts = new[]
            {
                new IfdConceptEntry("g-wall", new[] { new KeyValuePair<string, string>("en", "Wall"), new KeyValuePair<string, string>("nb-NO", "Vegg") }, new[] { "A vertical construction" }),
                new IfdConceptEntry("g-door", new[] { new KeyValuePair<string, string>("en", "Door"), new KeyValuePair<string, string>("nb-NO", "Dør") }, new string[0]),
            };
            using (var service = new IfdServiceStandIn(global::Galtenix.Tests.Infrastructure.LocalSoapServer.FreeUrl("/ifdws56/services/ifdRPC-2.0"), concepts))
            {
                var wrapper = new LocalIfdWrapper();
                Assert.False(string.IsNullOrEmpty(wrapper.LoginAt(service.Url, "kari@example.org", "secret")));

                // The database's language as the service names it (the languages of the concept list).
                Assert.Equal("nb-NO", wrapper.GetDefaultLanguage("NO"));
                wrapper.SetLanguage("nb-NO");

                // The search text is looked for in the chosen language's names; no hit is an empty list
                // (IFDSearchWindow then puts the focus back on the search text).
                Assert.Equal(0, (int)global::VulcanRTFuncs.Functions.ALen(wrapper.SearchSubjects("door")));
                var found = wrapper.SearchSubjects("vEG");
                Assert.Equal(1, (int)global::VulcanRTFuncs.Functions.ALen(found));

                // The row IFDSearchWindow.Search makes of the hit; opening it hands its concept to the chooser.
                var wall = new IFDLevelItem(__Usual.ToObject(found.__GetElement(0)), null);
                Assert.Equal("Vegg", wall.Label);
                Assert.Equal("A vertical construction", wall.Description);
                Assert.Equal("g-wall", ((IfdConcept)wall.DBItem).guid);
            }
        }
    }
}
