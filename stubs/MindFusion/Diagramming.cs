// A plain stand-in for MindFusion Diagramming for WPF (a diagram control), which can't be had here.
// It holds only the members that 042 and 011 call: a diagram keeps its nodes, links and selection
// in lists; nothing is drawn, routed, laid out or printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    [Flags]
    public enum AdjustmentHandles
    {
        None = 0, ResizeTopLeft = 1, ResizeTopRight = 2, ResizeBottomRight = 4, ResizeBottomLeft = 8,
        ResizeTopCenter = 16, ResizeMiddleRight = 32, ResizeBottomCenter = 64, ResizeMiddleLeft = 128,
        Move = 256, Rotate = 512, All = 1023
    }

    public enum LinkShape { Polyline, Bezier, Cascading }

    public enum Behavior { Modify, DrawShapes, DrawLinks, LinkShapes, Custom, DoNothing }

    public class DiagramItemCollection<T> : List<T> where T : DiagramItem
    {
    }

    public class Selection
    {
        public DiagramItemCollection<DiagramItem> Items { get; } = new DiagramItemCollection<DiagramItem>();
        public event EventHandler Changed;

        public void Clear() { Items.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public void AddItem(DiagramItem item) { if (!Items.Contains(item)) Items.Add(item); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class Diagram : Control
    {
        private static readonly Dictionary<string, Type> itemClasses = new Dictionary<string, Type>();

        public DiagramItemCollection<DiagramNode> Nodes { get; } = new DiagramItemCollection<DiagramNode>();
        public DiagramItemCollection<DiagramLink> Links { get; } = new DiagramItemCollection<DiagramLink>();
        public IEnumerable<DiagramItem> Items => Nodes.Cast<DiagramItem>().Concat(Links);
        public Selection Selection { get; } = new Selection();
        public DiagramItem ActiveItem { get; set; }
        public bool Dirty { get; set; }
        public LinkShape LinkShape { get; set; }
        public bool DynamicLinks { get; set; }
        public bool RouteLinks { get; set; }
        public Behavior Behavior { get; set; }

        public static void RegisterItemClass(Type itemClass, string classId, int classVersion) => itemClasses[classId] = itemClass;

        public void ClearAll()
        {
            Nodes.Clear();
            Links.Clear();
            Selection.Clear();
            ActiveItem = null;
        }
    }

    public abstract class DiagramItem : FrameworkElement
    {
        protected DiagramItem() { }
        protected DiagramItem(DiagramItem prototype) { }

        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Brush { get; set; }
        public string Text { get; set; }

        protected virtual DiagramItemProperties CreateProperties() => new DiagramItemProperties();
        protected virtual void SaveProperties(DiagramItemProperties props) { }
        protected virtual void RestoreProperties(DiagramItemProperties props) { }
        protected virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context) { }
        protected virtual void LoadFromXml(XmlElement xmlElement, XmlPersistContext context) { }
        protected virtual void CompleteModify(Point end, InteractionState state) { }
    }

    public class DiagramNode : DiagramItem
    {
        public DiagramNode() { }
        public DiagramNode(Diagram diagram) { }
        public DiagramNode(DiagramNode prototype) : base(prototype) { Bounds = prototype.Bounds; }

        public Rect Bounds { get; set; }
        public AnchorPattern AnchorPattern { get; set; }
        protected virtual void OnAdd() { }
        protected virtual void OnSizeChanged() { }
    }

    public class TemplatedNode : DiagramNode
    {
        public TemplatedNode() { }
        public TemplatedNode(Diagram diagram) : base(diagram) { }
        public TemplatedNode(TemplatedNode prototype) : base(prototype) { }
    }

    public class ShapeNode : DiagramNode
    {
        public ShapeNode() { }
        public ShapeNode(Diagram diagram) : base(diagram) { }
        public ShapeNode(ShapeNode prototype) : base(prototype) { }

        public TextAlignment TextAlignment { get; set; }
        public VerticalAlignment TextVerticalAlignment { get; set; }
    }

    public class DiagramLink : DiagramItem
    {
        public DiagramLink() { }
        public DiagramLink(Diagram diagram) { }
        public DiagramLink(DiagramLink prototype) : base(prototype) { Origin = prototype.Origin; Destination = prototype.Destination; Shape = prototype.Shape; }
        public DiagramLink(Diagram diagram, DiagramNode origin, DiagramNode destination) { Origin = origin; Destination = destination; }

        public DiagramNode Origin { get; set; }
        public DiagramNode Destination { get; set; }
        public LinkShape Shape { get; set; }
        public bool Dynamic { get; set; }
        public bool AutoRoute { get; set; }
    }

    public class AnchorPoint
    {
        public AnchorPoint(double x, double y, bool allowIncoming, bool allowOutgoing)
        {
            X = x; Y = y; AllowIncoming = allowIncoming; AllowOutgoing = allowOutgoing;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public bool AllowIncoming { get; set; }
        public bool AllowOutgoing { get; set; }
    }

    public class AnchorPattern
    {
        public AnchorPattern(AnchorPoint[] points) { Points = new List<AnchorPoint>(points); }
        public List<AnchorPoint> Points { get; }
    }

    public class DiagramItemProperties { }
    public class DiagramNodeProperties : DiagramItemProperties { }
    public class DiagramLinkProperties : DiagramItemProperties { }

    public class InteractionState { }

    public enum Anchoring { Ignore, Keep, Reassign }

    // Reads and writes an item's own values as child elements of its XML element.
    public class XmlPersistContext
    {
        public void WriteInt(int value, string name, XmlElement parent) => Write(value.ToString(System.Globalization.CultureInfo.InvariantCulture), name, parent);
        public void WriteBool(bool value, string name, XmlElement parent) => Write(value ? "true" : "false", name, parent);
        public int ReadInt(string name, XmlElement parent) => int.Parse(parent[name]?.InnerText ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        public bool ReadBool(string name, XmlElement parent) => parent[name]?.InnerText == "true";

        private static void Write(string text, string name, XmlElement parent)
        {
            var element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = text;
            parent.AppendChild(element);
        }
    }
}

namespace MindFusion.Diagramming.Wpf.Behaviors
{
    public abstract class BehaviorBase
    {
        protected BehaviorBase(Diagram diagram) { Diagram = diagram; }
        protected Diagram Diagram { get; }
    }

    public class LinkNodesBehavior : BehaviorBase
    {
        public LinkNodesBehavior(Diagram diagram) : base(diagram) { }
        protected virtual DiagramNode CreateNode() => new ShapeNode(Diagram);
        protected virtual DiagramLink CreateLink() => new DiagramLink(Diagram);
    }
}

namespace MindFusion.Diagramming.Wpf.Layout
{
    public enum MultipleGraphsPlacement { Horizontal, Vertical, MinimalArea }

    // No layout algorithm is rebuilt: every layout places the nodes in rows, Margins apart.
    public abstract class Layout
    {
        public Size Margins { get; set; } = new Size(50, 50);
        public Anchoring Anchoring { get; set; }
        public MultipleGraphsPlacement MultipleGraphsPlacement { get; set; }

        public virtual bool Arrange(Diagram diagram)
        {
            var perRow = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(diagram.Nodes.Count)));
            for (var i = 0; i < diagram.Nodes.Count; i++)
            {
                var node = diagram.Nodes[i];
                node.Bounds = new Rect(Margins.Width + (i % perRow) * (node.Bounds.Width + Margins.Width),
                                       Margins.Height + (i / perRow) * (node.Bounds.Height + Margins.Height),
                                       node.Bounds.Width, node.Bounds.Height);
            }
            return true;
        }
    }

    public class SpringLayout : Layout { }
    public class GridLayout : Layout { public double GridSize { get; set; } public int Iterations { get; set; } }
    public class OrthogonalLayout : Layout { public bool Directed { get; set; } }
    public class OrthogonalRouter : Layout { public bool PutEndPointsAtNodeBorders { get; set; } }
    public class TopologicalLayout : Layout { }
    public class CircularLayout : Layout { }
    public class LayeredLayout : Layout { }
}
