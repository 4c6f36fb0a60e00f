using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Galtenix.Tests.Frontend
{
    // Stand-in for the file-service SOAP server (wsFile), which can't be had here: answers the client's
    // SOAP 1.2 / WS-Addressing delete calls on 127.0.0.1 over the files it keeps in memory.
    // Upload and download can't be served to the client under Mono: its WCF client neither fills
    // OperationContext.IncomingMessageHeaders with a reply's headers nor reads wsa:ReferenceParameters,
    // where FileServiceBase.SetContext takes the transfer's session id from.
    internal sealed class FileServerStandIn : Infrastructure.LocalSoapServer
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Wsa = "http://www.w3.org/2005/08/addressing";
        private static readonly XNamespace Ns = "http://wsFile.wsServer.galtenix.torvoza.no";

        public readonly Dictionary<int, byte[]> Files = new Dictionary<int, byte[]>();
        public readonly List<string> Calls = new List<string>();

        public FileServerStandIn() : base("/services", "application/soap+xml; charset=utf-8")
        {
        }

        protected override XDocument Reply(XDocument request)
        {
            var call = request.Root.Element(Soap + "Body").Elements().First();
            var messageId = (string)request.Root.Element(Soap + "Header")?.Element(Wsa + "MessageID");
            lock (Calls) Calls.Add(call.Name.LocalName + " " + string.Join(",", call.Elements().Select(e => e.Value)));
            if (call.Name.LocalName != "delete") throw new InvalidOperationException("not served: " + call.Name);
            var deleted = Files.Remove((int)call.Element(Ns + "fileId"));

            return new XDocument(new XElement(Soap + "Envelope",
                new XElement(Soap + "Header",
                    new XElement(Wsa + "Action", new XAttribute(Soap + "mustUnderstand", "1"), "urn:deleteResponse"),
                    messageId == null ? null : new XElement(Wsa + "RelatesTo", messageId)),
                new XElement(Soap + "Body", new XElement(Ns + "deleteResponse", new XElement(Ns + "return", deleted ? "true" : "false")))));
        }
    }
}
