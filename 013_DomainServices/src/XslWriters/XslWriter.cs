/*
 * Base for writers that build XSLT and XSL-FO elements in the context's XmlDocument, each in the
 * Transform or Format namespace, with the prefix taken from the qualified name.
 * WriteStylesheetNode creates the declaration and the stylesheet root that declares those
 * prefixes.
 */
using System;
using System.Globalization;
using System.Xml;
using Infrastructure.Extensions;

namespace Domain.Services.XslWriters
{
    public abstract class XslWriter
    {
        protected XslWriter(WriterContext context)
        {
            Context = context;
        }

        protected WriterContext Context { get; }

        protected XmlDocument XmlDoc => Context.XmlDocument;

        /// <summary>
        /// Appends straight to the document, so it can run only once per document and before any
        /// other top-level node; the caller stores the returned root.
        /// </summary>
        protected XmlNode WriteStylesheetNode()
        {
            var decleration = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlDoc.AppendChild(decleration);

            var root = CreateXslNode("xsl:stylesheet");
            AddAttribute("version", "1.0", root);
            // An attribute with prefix xmlns in the xmlns namespace becomes a declaration such as
            // xmlns:xsl, which binds the prefixes used by CreateXslNode and CreateFoNode.
            AddNamespaceAttribute("xmlns", "xsl", "http://www.w3.org/2000/xmlns/", "http://www.w3.org/1999/XSL/Transform", root);
            AddNamespaceAttribute("xmlns", "fo", "http://www.w3.org/2000/xmlns/", "http://www.w3.org/1999/XSL/Format", root);
            AddNamespaceAttribute("xmlns", "svg", "http://www.w3.org/2000/xmlns/", "http://www.w3.org/2000/svg", root);
            AddNamespaceAttribute("xmlns", "fn", "http://www.w3.org/2000/xmlns/", "http://www.w3.org/2005/xpath-functions", root);
            XmlDoc.AppendChild(root);

            return root;
        }

        protected XmlNode CreateFoNode(string nodeName)
        {
            var node = XmlDoc.CreateElement(nodeName, "http://www.w3.org/1999/XSL/Format");
            return node;
        }

        protected XmlNode CreateXslNode(string nodeName)
        {
            var node = XmlDoc.CreateElement(nodeName, "http://www.w3.org/1999/XSL/Transform");
            return node;
        }

        /// <summary>
        /// Invariant culture keeps the dot as the decimal separator, so 2.5 gives "2.5" under any
        /// thread culture.
        /// </summary>
        protected string ToString(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The attribute has no namespace. Attributes is null for non-element nodes, and the
        /// explicit check turns that case into an ArgumentException.
        /// </summary>
        protected void AddAttribute(string attributeName, string attributeValue, XmlNode node)
        {
            attributeName.ThrowIfNullOrEmpty(nameof(attributeName));
            node.ThrowIfNull(nameof(node));

            if (node.Attributes == null)
                throw new ArgumentException("Attributes collection is null");

            var attr = XmlDoc.CreateAttribute(attributeName);
            attr.Value = attributeValue;
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// value goes into select unquoted, so it must be an XPath expression, and a plain string
        /// needs its own quotes.
        /// </summary>
        protected XmlNode CreateVariableNode(string name, string value)
        {
            var varNode = CreateXslNode("xsl:variable");
            AddAttribute("name", name, varNode);
            AddAttribute("select", value, varNode);

            return varNode;
        }

        private void AddNamespaceAttribute(string prefix, string localName, string uri, string attributeValue, XmlNode node)
        {
            prefix.ThrowIfNullOrEmpty(nameof(prefix));
            localName.ThrowIfNullOrEmpty(nameof(localName));
            uri.ThrowIfNullOrEmpty(nameof(uri));
            node.ThrowIfNull(nameof(node));

            if (node.Attributes == null)
                throw new ArgumentException("Attributes collection is null");

            var attr = XmlDoc.CreateAttribute(prefix, localName, uri);
            attr.Value = attributeValue;
            node.Attributes.Append(attr);
        }
    }
}
