using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    /// <summary>
    /// One element of a system graph: the components reached from it through its connectors
    /// (RelatedComponents) and the sub-systems it feeds (NestedSystems).
    /// </summary>
    public class ElementGraphNode
    {
        private readonly Document doc;

        public ElementGraphNode(ElementId elementId, Document doc)
        {
            ElementId = elementId;
            this.doc = doc;
            RelatedComponents = new List<ElementGraphNode>();
            NestedSystems = new List<SystemGraph>();
        }

        public ElementId ElementId { get; private set; }

        public Element Element
        {
            get { return doc.GetElement(ElementId); }
        }

        public ComponentClassification Classification { get; set; }

        /// <summary>
        /// The connector of the parent node through which the walk reached this node; null for a
        /// top-level node.
        /// </summary>
        public Connector InputConnector { get; set; }

        public IList<ElementGraphNode> RelatedComponents { get; private set; }

        public IList<SystemGraph> NestedSystems { get; private set; }

        /// <summary>
        /// Depth-first, pre-order, like SystemGraph.UnderlyingComponents.
        /// </summary>
        public IEnumerable<ElementGraphNode> UnderlyingComponents
        {
            get
            {
                foreach (var node in RelatedComponents)
                {
                    yield return node;
                    foreach (var sub in node.UnderlyingComponents)
                        yield return sub;
                }
            }
        }

        public bool ContainsElement(ElementId eId)
        {
            ElementGraphNode node;
            return ContainsElement(eId, out node);
        }

        /// <summary>
        /// This node or one below it with the given element; node is the first one found, else null.
        /// </summary>
        public bool ContainsElement(ElementId eId, out ElementGraphNode node)
        {
            node = new[] { this }.Concat(UnderlyingComponents)
                                 .FirstOrDefault(n => n.ElementId.IntegerValue == eId.IntegerValue);
            return node != null;
        }

        public void DumpToXml(XmlWriter xmlWriter)
        {
            var element = Element;
            xmlWriter.WriteStartElement(element == null ? "Element" : element.GetType().Name);
            xmlWriter.WriteAttributeString("Name", element == null ? string.Empty : element.Name);
            xmlWriter.WriteAttributeString("Id", ElementId.ToString());
            xmlWriter.WriteAttributeString("Classification", Classification.ToString());
            foreach (var related in RelatedComponents)
                related.DumpToXml(xmlWriter);
            foreach (var nested in NestedSystems)
                nested.DumpToXml(xmlWriter);
            xmlWriter.WriteEndElement();
        }
    }
}
