using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Galtenix.Tests.Core
{
    // Stand-in for the IFD web service (on the internet, not called): answers the IFD client's SOAP 1.1
    // calls on 127.0.0.1 from a few concepts it keeps in memory. Mono's WCF client writes the message parts and the
    // data types' members in the wrapper's namespace (not unqualified as the message contracts say) and reads
    // them so, so the answers are written that way.
    internal sealed class IfdServiceStandIn : Infrastructure.LocalSoapServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0";

        public readonly List<XElement> Calls = new List<XElement>();

        public IfdServiceStandIn() : base("/ifd", "text/xml; charset=utf-8")
        {
        }

        protected override XDocument Reply(XDocument request)
        {
            var call = request.Root.Element(Soap + "Body").Elements().First();
            lock (Calls) Calls.Add(call);
            return new XDocument(new XElement(Soap + "Envelope",
                new XElement(Soap + "Body", new XElement(Ns + (call.Name.LocalName + "Response"),
                    new XElement(Ns + (call.Name.LocalName + "Return"), Answer(call))))));
        }

        private static string Arg(XElement call, string name) => (string)call.Elements().FirstOrDefault(e => e.Name.LocalName == name);

        private static object Answer(XElement call)
        {
            switch (call.Name.LocalName)
            {
                case "login":
                    return Arg(call, "email") == "kari@example.org" && Arg(call, "password") == "secret" ? "session-1" : "";
                case "getLanguages":
                    return new[] { Language("en", "English"), Language("nb-NO", "Norsk bokmål") };
                case "searchForConcepts":
                    return Arg(call, "search_criteria") == "wall" ? new object[] { Concept("IfdConcept", "g-wall", "Wall", "Vegg") } : null;
                default:
                    throw new InvalidOperationException("not served: " + call.Name);
            }
        }

        private static XElement Language(string code, string name) =>
            new XElement(Ns + "IfdLanguage", new XElement(Ns + "languageCode", code), new XElement(Ns + "nameInSelf", name));

        private static XElement Concept(string element, string guid, params string[] names) =>
            new XElement(Ns + element, new XElement(Ns + "guid", guid),
                new XElement(Ns + "fullNames", names.Select(n => new XElement(Ns + "IfdName", new XElement(Ns + "name", n)))),
                new XElement(Ns + "definitions", new XElement(Ns + "IfdDescription", new XElement(Ns + "description", "about " + names[0]))));
    }
}
