/*
 * Builds a tree of the elements that make up a Revit MEP system. Create picks a subclass by system
 * type, and Inspect then fills Components according to a TraverseSystemSetting. Mechanical and
 * piping graphs walk physical connector links depth-first from the system's entry points, then add
 * base equipment and logical members. Electrical graphs add base equipment and terminals, then
 * recurse into other electrical systems reached through reference connectors. The query members
 * (UnderlyingComponents, ContainsElement, GetComponentsSorted, DumpToXml) only read what Inspect
 * has added, so they return nothing useful before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Infrastructure.Extensions;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    /// <summary>
    /// Components holds only top-level nodes; deeper nodes are reached through each node's own
    /// children and nested systems.
    /// </summary>
    public abstract class SystemGraph
    {
        public abstract MEPSystem System { get; }

        /// <summary>
        /// Components starts empty, so a graph returned by Create has no nodes until Inspect is
        /// called on it.
        /// </summary>
        protected SystemGraph()
        {
            Components = new List<ElementGraphNode>();
        }

        public IList<ElementGraphNode> Components { get; private set; }
        /// <summary>
        /// Lazy pre-order walk that is re-evaluated on every enumeration: each top-level node, then
        /// everything its own UnderlyingComponents yields, before the next top-level node.
        /// </summary>
        public IEnumerable<ElementGraphNode> UnderlyingComponents
        {
            get
            {
                foreach (var elem in Components)
                {
                    yield return elem;
                    foreach (var subElem in elem.UnderlyingComponents)
                        yield return subElem;
                }
            }
        }

        public abstract void Inspect(TraverseSystemSetting options);

        /// <summary>
        /// PipingSystem and MechanicalSystem both map to MechanicalSystemGraph, and only
        /// ElectricalSystem gets the electrical subclass. Any other MEPSystem type throws an
        /// ApplicationException naming its full type name.
        /// </summary>
        public static SystemGraph Create(MEPSystem system, Document doc)
        {
            if (system is PipingSystem)
            {
                return new MechanicalSystemGraph(system, doc);
            }
            else if (system is MechanicalSystem)
            {
                return new MechanicalSystemGraph(system, doc);
            }
            else if (system is ElectricalSystem)
            {
                return new ElectricalSystemGraph((ElectricalSystem)system, doc);
            }
            else
            {
                throw new ApplicationException(
                    string.Format("The system type \"{0}\" is not supported by the galteNix Add-On.",
                                  system.GetType().FullName));
            }
        }

        /// <summary>
        /// Flattens the whole tree, passes it through DistinctByOrEmpty keyed on the integer
        /// element id, and orders the result by the Classification enum value. OrderBy is stable,
        /// so nodes with equal classification keep their traversal order.
        /// </summary>
        public IEnumerable<Element> GetComponentsSorted()
        {
            return
                UnderlyingComponents.DistinctByOrEmpty(c => c.ElementId.IntegerValue)
                                    .OrderBy(c => c.Classification)
                                    .Select(c => c.Element);
        }

        /// <summary>
        /// Writes one element named after the system's full runtime type name, with Name and Id
        /// attributes and each top-level component's own dump as children. The caller owns the
        /// writer and any document start and end.
        /// </summary>
        public void DumpToXml(XmlWriter xmlWriter)
        {
            var system = System;
            xmlWriter.WriteStartElement((system.GetType()).ToString());
            xmlWriter.WriteAttributeString("Name", system.Name);
            xmlWriter.WriteAttributeString("Id", system.Id.ToString());

            Components.ForEach(c => c.DumpToXml(xmlWriter));
        
            xmlWriter.WriteEndElement();
        }

        public bool ContainsElement(ElementId eId)
        {
            return Components.Any(c => c.ContainsElement(eId));
        }

        /// <summary>
        /// Stops at the first top-level component that reports a match. A null entry counts as no
        /// match, and when nothing matches the result is false.
        /// </summary>
        public bool ContainsElement(ElementId eId, out ElementGraphNode node)
        {
            node = null;
            var result = false;
            foreach (var c in Components)
            {
                result = c?.ContainsElement(eId, out node) ?? false;
                if (result)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Electrical variant. It has no physical walk, so IncludePhysical is ignored here.
        /// </summary>
        protected class ElectricalSystemGraph : SystemGraph
        {
            private readonly ElectricalSystem system;
            private readonly Document doc;

            public ElectricalSystemGraph(ElectricalSystem system, Document doc)
            {
                this.system = system;
                this.doc = doc;
            }

            public override MEPSystem System
            {
                get { return system; }
            }

            public override void Inspect(TraverseSystemSetting options)
            {
                // Base equipment goes in first so that the terminal pass below can find it and
                // keep its BaseEquipment classification.
                if (options.IncludeBaseEquipment && system.BaseEquipment != null)
                {
                    Components.Add(new ElementGraphNode(system.BaseEquipment.Id, doc)
                    {
                        Classification = ComponentClassification.BaseEquipment,
                        InputConnector = null
                    });
                }
                if (options.IncludeLogical)
                {
                    // Sorting by integer id makes the order of added nodes repeatable between
                    // runs.
                    var elements = GetSystemTerminals(system).OrderBy(e => e.Id.IntegerValue);
                    foreach (var element in elements)
                    {
                        ElementGraphNode node;
                        // An element already in the tree is relabelled as Terminal rather than
                        // added twice. Base equipment is the exception and keeps its label.
                        if (ContainsElement(element.Id, out node))
                        {
                            if (node.Classification != ComponentClassification.BaseEquipment)
                                node.Classification = ComponentClassification.Terminal;

                        }
                        else
                        {
                            node = new ElementGraphNode(element.Id, doc)
                            {
                                Classification = ComponentClassification.Terminal,
                                InputConnector = null
                            };
                            Components.Add(node);
                        }
                    }
                }
                if (options.IncludeNestedSystems)
                {
                    // Base equipment is excluded both by label and by id. AppendNestedSystems only
                    // changes each node's NestedSystems, so Components is not altered while this
                    // loop enumerates it.
                    foreach (var c in Components.Where(c => c.Classification != ComponentClassification.BaseEquipment &&
                        (system.BaseEquipment == null || c.ElementId.IntegerValue != system.BaseEquipment.Id.IntegerValue)))
                        AppendNestedSystems(c, options);
                }
            }

            /// <summary>
            /// Follows the component's Reference connectors to connectors owned by a different
            /// ElectricalSystem. It skips this graph's own system and any system already attached
            /// to the component, so each nested system is added once per component.
            /// </summary>
            private void AppendNestedSystems(ElementGraphNode component, TraverseSystemSetting options)
            {
                var connectors = component.Element.Connectors();
                foreach (var hCon in connectors.Where(c => c.ConnectorType == ConnectorType.Reference))
                {
                    foreach (var conn in hCon.AllRefs.OfType<Connector>().Where(c2 =>
                        (c2.ConnectorType == ConnectorType.Reference || c2.ConnectorType == ConnectorType.End) &&
                        (c2.Owner as ElectricalSystem) != null &&
                        c2.Owner.Id.IntegerValue != system.Id.IntegerValue && 
                        !component.NestedSystems.Any(s => s.System.Id.IntegerValue == c2.Owner.Id.IntegerValue)))
                    {
                        var nestedSys = (ElectricalSystem)conn.Owner;
                        var nestedSysGraph = new ElectricalSystemGraph(nestedSys, doc);
                        component.NestedSystems.Add(nestedSysGraph);
                        // The nested graph is inspected with the same options and has its own
                        // Components, which may in turn pick up further nested systems.
                        nestedSysGraph.Inspect(options);
                    }
                }
            }

            /// <summary>
            /// Yields the owners of Reference or End connectors that the system's own Reference
            /// connectors point to. No de-duplication is done here.
            /// </summary>
            private IEnumerable<Element> GetSystemTerminals(ElectricalSystem s)
            {
                var connectors = s.Connectors();
                foreach (var cOut in connectors.Where(c => c.ConnectorType == ConnectorType.Reference))
                {
                    foreach (var e in cOut.AllRefs
                                          .OfType<Connector>()
                                          .Where(refConnector =>
                                               refConnector.ConnectorType == ConnectorType.Reference ||
                                               refConnector.ConnectorType == ConnectorType.End)
                                          .Select(refConnector => refConnector.Owner))
                    {
                        yield return e;
                    }
                }
            }
        }

        /// <summary>
        /// Used for both mechanical and piping systems. Physical traversal runs before the base
        /// equipment and logical passes.
        /// </summary>
        protected class MechanicalSystemGraph : SystemGraph
        {
            private readonly Document doc;
            private readonly MEPSystem system;

            public MechanicalSystemGraph(MEPSystem system, Document doc)
            {
                this.system = system;
                this.doc = doc;                
                // Integer ids of the nodes already expanded by AppendPhysicalConnections. They are
                // shared across all entry points of one Inspect call.
                traversedNodeIds = new HashSet<int>();
            }

            public override MEPSystem System
            {
                get { return system; }
            }

            public override void Inspect(TraverseSystemSetting options)
            {
                if (options.IncludePhysical)
                {
                    // Clearing here lets a repeated Inspect walk again; keeping it across entry
                    // points stops an element reached from one entry point from being expanded
                    // from another.
                    traversedNodeIds.Clear();
                    // On a fresh graph Components is still empty here, because base equipment is
                    // added later, so this only finds a node when Inspect runs again on the same
                    // graph.
                    var node = Components.FirstOrDefault(c => c.Classification == ComponentClassification.BaseEquipment);
                    if (node != null)
                    {
                        AppendPhysicalConnections(node, 0);
                    }
                    var entryPoints = system.GetSystemEntryPoints().ToList();

                    foreach (var entryPoint in entryPoints.OrderBy(e => e.Id.IntegerValue))
                    {
                        // An entry point already reached by an earlier walk is not added again as
                        // a top-level node.
                        if (ContainsElement(entryPoint.Id))
                            continue;
                        // Pipe or duct runs (MEPCurve) are labelled Connector and everything else
                        // Equipment. A null InputConnector lets the walk leave through every
                        // connector.
                        var entryNode = new ElementGraphNode(entryPoint.Id, doc)
                        {
                            Classification =
                                entryPoint is MEPCurve ? ComponentClassification.Connector : ComponentClassification.Equipment,
                            InputConnector = null
                        };
                        Components.Add(entryNode);
                        AppendPhysicalConnections(entryNode, 0);
                    }
                }

                if (options.IncludeBaseEquipment)
                {
                    if (system.BaseEquipment != null)
                    {
                        // The base equipment is only added as its own top-level node if the
                        // physical walk has not already placed it somewhere in the tree.
                        if (!ContainsElement(system.BaseEquipment.Id))
                            Components.Add(
                                new ElementGraphNode(system.BaseEquipment.Id, doc)
                                {
                                    Classification = ComponentClassification.BaseEquipment,
                                    InputConnector = null
                                });
                    }
                }
                if (options.IncludeLogical)
                {
                    var elements = GetSystemTerminals(system).OrderBy(e => e.Id.IntegerValue);
                    foreach (var element in elements)
                    {
                        ElementGraphNode node;
                        // Same merge rule as the electrical pass: known elements become Terminal
                        // unless they are base equipment.
                        if (ContainsElement(element.Id, out node))
                        {
                            if (node.Classification != ComponentClassification.BaseEquipment)
                                node.Classification = ComponentClassification.Terminal;
                        }
                        else
                        {
                            node = new ElementGraphNode(element.Id, doc)
                            {
                                Classification = ComponentClassification.Terminal,
                                InputConnector = null
                            };
                            Components.Add(node);
                        }
                    }
                }
            }

            /// <summary>
            /// If reading Elements throws Revit's InvalidOperationException, an empty sequence is
            /// returned instead.
            /// </summary>
            public IEnumerable<Element> GetSystemTerminals(MEPSystem s)
            {
                try
                {
                    return s.Elements.OfType<Element>();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    // Komponenten gehört nicht zum System
                }
                return Enumerable.Empty<Element>();
            }

            /// <summary>
            /// Connector-based alternative to GetSystemTerminals. It takes owners of End connectors
            /// referenced by the system's Reference connectors and skips any element with a mix of
            /// connected and unconnected EndSurface connectors. For example, an element with two
            /// EndSurface connectors where one is connected is skipped, while one with both
            /// connected, or neither, is yielded.
            /// </summary>
            public IEnumerable<Element> GetSystemTerminals2(MEPSystem s)
            {
                foreach (var cOut in s.Connectors().Where(cOut => cOut.ConnectorType == ConnectorType.Reference))
                {
                    foreach (var e in cOut.AllRefs
                                          .OfType<Connector>()
                                          .Where(cIn => cIn.ConnectorType == ConnectorType.End)
                                          .Select(cIn => cIn.Owner))
                    {
                        if (e.Connectors().Any(
                            c => c.ConnectorType == ConnectorType.EndSurface && c.IsConnected))
                        {
                            if (e.Connectors().Any(
                            c => c.ConnectorType == ConnectorType.EndSurface && !c.IsConnected))
                            {
                                continue;
                            }
                        }
                        yield return e;
                    }
                }
            }

            /// <summary>
            /// Yields every MEPSystem that owns a Reference connector linked to one of the
            /// element's End or Reference connectors. The same system can appear more than once.
            /// </summary>
            public IEnumerable<MEPSystem> GetNestedSystems(Element e)
            {
                var connectors = e.Connectors();
                foreach (var cOut in
                    connectors.Where(
                        cOut =>
                        cOut.ConnectorType == ConnectorType.End || cOut.ConnectorType == ConnectorType.Reference))
                {
                    foreach (var cIn in cOut.AllRefs.OfType<Connector>().Where(
                        cIn => cIn.ConnectorType == ConnectorType.Reference))
                    {
                        if (cIn.Owner is MEPSystem)
                        {
                            yield return cIn.Owner as MEPSystem;
                        }
                    }
                }
            }

            /// <summary>
            /// Depth-first expansion. Children are visited in integer-id order, and each one is
            /// attached and recursed into only if its id has not been expanded yet.
            /// </summary>
            public void AppendPhysicalConnections(ElementGraphNode node, int levelOfNesting)
            {
                // Marking the node before recursing lets loops in the network end. For example,
                // with A to B, B to C and C to A, the walk reaches C but does not re-enter A.
                traversedNodeIds.Add(node.ElementId.IntegerValue);
                var related = GetPhysicalConnections(node);
                foreach (var r in related.OrderBy(n => n.ElementId.IntegerValue))
                {
                    if (!traversedNodeIds.Contains(r.ElementId.IntegerValue))
                    {
                        node.RelatedComponents.Add(r);
                        AppendPhysicalConnections(r, levelOfNesting + 1);
                    }
                }
            }

            private readonly HashSet<int> traversedNodeIds;

            /// <summary>
            /// Produces fresh child nodes for one step of the walk. It only follows End or Curve
            /// connectors of this system, and each child records the connector it was reached
            /// through.
            /// </summary>
            private IEnumerable<ElementGraphNode> GetPhysicalConnections(ElementGraphNode node)
            {
                var elem = node.Element;
                var inputConnector = node.InputConnector;
                var connectors = elem.Connectors();
                foreach (var cOut in connectors.Where(c => c.ConnectorType.HasFlag(ConnectorType.End) || c.ConnectorType.HasFlag(ConnectorType.Curve)))
                {
                    // Skipping the connector joined to the node's InputConnector keeps the walk
                    // from stepping straight back to the parent.
                    if (inputConnector == null || !cOut.IsConnectedTo(inputConnector))
                    {
                        var nested = cOut.MEPSystem;
                        // Connectors with no system or belonging to another system are not
                        // followed, so the walk stays inside this system.
                        if (nested == null || nested.Id.IntegerValue != system.Id.IntegerValue)
                            continue;
                        foreach (Connector cIn in cOut.AllRefs)
                        {
                            // Refs that point back to the element itself are skipped.
                            if (cIn.Owner.Id.IntegerValue == elem.Id.IntegerValue)
                                continue;

                            var owner = cIn.Owner;
                            if (owner is MEPCurve || owner is FamilyInstance)
                            {
                                // These FamilyInstance-derived types are excluded even though they
                                // pass the check above.
                                if (owner is AnnotationSymbol || owner is Panel || owner is Mullion)
                                    continue;
                                // InputConnector is set to the parent's outgoing connector, which
                                // is what the IsConnectedTo test uses on the next step down.
                                yield return new ElementGraphNode(cIn.Owner.Id, doc)
                                {
                                    Classification =
                                        owner is MEPCurve
                                            ? ComponentClassification.Connector
                                            : ComponentClassification.Equipment,
                                    InputConnector = cOut
                                };
                            }
                        }
                    }
                }
            }
            
        }
    }
}
