using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace IfdService
{
    // Stand-in for the buildingSMART IFD web service (ifdRPC-2.0, an outside server that can't be had here): a
    // SOAP 1.1 server on HttpListener answering the calls 004's IfdWebService makes for 061's IFDWebServiceWrapper
    // (login, getLanguages, searchForConcepts, getConcept) from the concept list it is given. Mono's WCF client
    // writes the message parts and the data types' members in the wrapper's namespace (not unqualified as the
    // message contracts say) and reads them so, so the answers are written that way.
    public sealed class IfdServiceStandIn : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0";

        private readonly HttpListener listener = new HttpListener();
        private readonly IList<IfdConceptEntry> concepts;
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        /// <summary>Serves the concepts at the address (an http:// prefix ending in the service path).</summary>
        public IfdServiceStandIn(string url, IEnumerable<IfdConceptEntry> concepts)
        {
            this.concepts = concepts.ToList();
            Url = url.TrimEnd('/');
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        /// <summary>
        /// A concept list file: one name a line, "guid;language code;name;definition"; the lines of one guid make
        /// one concept.
        /// </summary>
        public static IEnumerable<IfdConceptEntry> ReadConcepts(string path) =>
            File.ReadAllLines(path).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split(';'))
                .GroupBy(f => f[0]).Select(g => new IfdConceptEntry(g.Key,
                    g.Select(f => new KeyValuePair<string, string>(f[1], f[2])).ToArray(),
                    g.Select(f => f.Length > 3 ? f[3] : "").Where(d => d.Length > 0).ToArray()));

        // IfdService <concept list file> [address]: serves until Enter is pressed.
        public static void Main(string[] args)
        {
            using (var service = new IfdServiceStandIn(args.Length > 1 ? args[1] : "http://+:80/ifdws56/services/ifdRPC-2.0", ReadConcepts(args[0])))
            {
                Console.WriteLine("IFD stand-in at " + service.Url);
                Console.ReadLine();
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string request;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) request = reader.ReadToEnd();
                var call = XDocument.Parse(request).Root.Element(Soap + "Body").Elements().First();
                var bytes = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope",
                    new XElement(Soap + "Body", new XElement(Ns + (call.Name.LocalName + "Response"),
                        new XElement(Ns + (call.Name.LocalName + "Return"), Answer(call)))))).ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static XElement Part(XElement call, string name) => call.Elements().FirstOrDefault(e => e.Name.LocalName == name);

        private object Answer(XElement call)
        {
            switch (call.Name.LocalName)
            {
                case "login":
                    // Any account is let in: the session names the e-mail it was opened for.
                    var session = Guid.NewGuid().ToString("N");
                    lock (sessions) sessions[session] = (string)Part(call, "email");
                    return session;
                case "getLanguages":
                    return concepts.SelectMany(c => c.Names.Select(n => n.Key)).Distinct()
                        .Select(code => new XElement(Ns + "IfdLanguage", new XElement(Ns + "languageCode", code), new XElement(Ns + "nameInSelf", NameInSelf(code))));
                case "searchForConcepts":
                    var text = ((string)Part(call, "search_criteria") ?? "").ToLowerInvariant();
                    var languages = Languages(call);
                    return concepts.Where(c => text.Length > 0 && c.Names.Any(n => InLanguages(n.Key, languages) && n.Value.ToLowerInvariant().Contains(text)))
                        .Select(c => Concept(c, languages)).ToArray();
                case "getConcept":
                    var guid = (string)Part(call, "guid");
                    return concepts.Where(c => c.Guid == guid).Select(c => Concept(c, Languages(call))).FirstOrDefault();
                default:
                    throw new InvalidOperationException("not served: " + call.Name);
            }
        }

        private static string[] Languages(XElement call) =>
            (Part(call, "languages")?.Descendants().Where(e => e.Name.LocalName == "languageCode").Select(e => e.Value) ?? Enumerable.Empty<string>()).ToArray();

        private static bool InLanguages(string code, string[] languages) => languages.Length == 0 || languages.Contains(code);

        private static string NameInSelf(string code)
        {
            try { return CultureInfo.GetCultureInfo(code).NativeName; }
            catch (CultureNotFoundException) { return code; }
        }

        private static XElement Concept(IfdConceptEntry c, string[] languages) =>
            new XElement(Ns + "IfdConcept", new XElement(Ns + "guid", c.Guid),
                new XElement(Ns + "fullNames", c.Names.Where(n => InLanguages(n.Key, languages)).Select(n => new XElement(Ns + "IfdName", new XElement(Ns + "name", n.Value)))),
                new XElement(Ns + "definitions", c.Definitions.Select(d => new XElement(Ns + "IfdDescription", new XElement(Ns + "description", d)))));

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }

    /// <summary>A concept of the list: its guid, its names by language code and its definitions.</summary>
    public sealed class IfdConceptEntry
    {
        public IfdConceptEntry(string guid, KeyValuePair<string, string>[] names, string[] definitions)
        {
            Guid = guid;
            Names = names;
            Definitions = definitions;
        }

        public string Guid { get; }
        public KeyValuePair<string, string>[] Names { get; }
        public string[] Definitions { get; }
    }
}
