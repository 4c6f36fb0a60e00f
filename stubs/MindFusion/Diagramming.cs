// A plain stand-in for MindFusion Diagramming for WPF (a diagram control), which can't be had here.
// It holds only the members that 042, 011 and 062 call: a diagram keeps its nodes, links and selection
// in lists; nothing is drawn, routed, laid out or printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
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

    public enum LinkTextStyle { Center, Follow, Rotate, OverLongestSegment }

    public enum LinkShape { Polyline, Bezier, Cascading }

    public enum Behavior { Modify, DrawShapes, DrawLinks, LinkShapes, Custom, DoNothing }

    public class DiagramItemCollection<T> : List<T> where T : DiagramItem
    {
        private readonly Diagram owner;

        public DiagramItemCollection(Diagram owner = null) { this.owner = owner; }

        // An item added to a diagram's nodes or links knows that list, for its z-order.
        public new void Add(T item)
        {
            base.Add(item);
            if (owner != null) item.zOrderList = this as System.Collections.IList;
        }

    }

    public class DiagramNodeCollection : DiagramItemCollection<DiagramNode>
    {
        public DiagramNodeCollection(Diagram owner) : base(owner) { }
    }

    public class DiagramLinkCollection : DiagramItemCollection<DiagramLink>
    {
        public DiagramLinkCollection(Diagram owner) : base(owner) { }
    }

    public class Selection
    {
        public DiagramItemCollection<DiagramItem> Items { get; } = new DiagramItemCollection<DiagramItem>();
        public IList<DiagramNode> Nodes => Items.OfType<DiagramNode>().ToList();
        public IList<DiagramLink> Links => Items.OfType<DiagramLink>().ToList();
        public event EventHandler Changed;

        public void Clear() { Items.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public void AddItem(DiagramItem item) { if (!Items.Contains(item)) Items.Add(item); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class Diagram : Control
    {
        private static readonly Dictionary<string, Type> itemClasses = new Dictionary<string, Type>();

        public Diagram()
        {
            Nodes = new DiagramNodeCollection(this);
            Links = new DiagramLinkCollection(this);
        }

        public DiagramNodeCollection Nodes { get; }
        public DiagramLinkCollection Links { get; }
        public IList<DiagramItem> Items => Nodes.Cast<DiagramItem>().Concat(Links).ToList();
        public Selection Selection { get; } = new Selection();
        public DiagramItem ActiveItem { get; set; }
        public bool Dirty { get; set; }
        public LinkShape LinkShape { get; set; }
        public bool DynamicLinks { get; set; }
        public bool RouteLinks { get; set; }
        public Behavior Behavior { get; set; }
        public Behaviors.BehaviorBase CustomBehavior { get; set; }
        public double ZoomFactor { get; set; } = 100;
        public bool ValidityChecks { get; set; } = true;
        public Shape LinkHeadShape { get; set; } = ArrowHeads.Arrow;
        public Rect Bounds { get; set; } = new Rect(0, 0, 210, 297);
        public UndoManager UndoManager { get; } = new UndoManager();
        public PrintOptions PrintOptions { get; } = new PrintOptions();
        // Nothing is drawn, so there is nothing to print: the document has no pages.
        public DiagramPaginator DocumentPaginator { get; } = new DiagramPaginator();

        public static void RegisterItemClass(Type itemClass, string classId, int classVersion) => itemClasses[classId] = itemClass;

        // The user's edits that the diagram reports (042's FunctionPlannerControl hands them to its view model); nobody
        // draws or edits here, so nothing raises them.
        public event EventHandler<NodeEventArgs> NodeCreated, NodeDeleted, NodeDoubleClicked, NodePasted;
        public event EventHandler<NodeValidationEventArgs> NodeCreating, NodeModifying;
        public event EventHandler<LinkEventArgs> LinkCreated, LinkDeleted, LinkPasted;
        public event EventHandler<LinkValidationEventArgs> LinkCreating, LinkModifying;
        public event EventHandler<ValidationEventArgs> SelectionMoving;
        public event EventHandler<ItemEventArgs> ItemAdded;
        public event EventHandler SelectionChanged, DirtyChanged, ActionUndone, ActionRedone;

        public Factory Factory => new Factory(this);

        // Nothing is drawn, so there is no view to fit, print or preview.
        public void ZoomToFit() { }
        public void Print() { }
        public void PrintPreview(string title) { }

        // A blank image of the diagram's size (nothing is drawn).
        public BitmapSource CreateImage()
        {
            int width = Math.Max(1, (int)Bounds.Width), height = Math.Max(1, (int)Bounds.Height), stride = width * 4;
            var pixels = Enumerable.Repeat((byte)255, stride * height).ToArray();
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, pixels, stride);
        }

        /// <summary>
        /// Only the zoom is applied: at ZoomFactor 200 the point (100, 50) gives (50, 25).
        /// MindFusion also takes the scroll position into account.
        /// </summary>
        public Point ClientToDoc(Point point) => new Point(point.X * 100 / ZoomFactor, point.Y * 100 / ZoomFactor);

        // The bounds become the items' extent plus the margin.
        public void ResizeToFitItems(double margin)
        {
            if (Nodes.Count == 0) return;
            var extent = Nodes.Select(n => n.Bounds).Aggregate(Rect.Union);
            Bounds = new Rect(0, 0, extent.Right + margin, extent.Bottom + margin);
        }

        private static readonly List<DiagramItem> clipboard = new List<DiagramItem>();

        public bool CopyToClipboard(bool persistent)
        {
            // persistent is ignored. The copy goes to a static list shared by every Diagram in the
            // process, not to the system clipboard that MindFusion uses.
            clipboard.Clear();
            clipboard.AddRange(Selection.Items);
            return clipboard.Count > 0;
        }

        public bool CutToClipboard(bool persistent)
        {
            var copied = CopyToClipboard(persistent);
            // Only the selected items are removed, so links whose end node is cut stay in Links.
            // MindFusion also removes the links of a removed node.
            foreach (var item in clipboard)
            {
                if (item is DiagramNode node) Nodes.Remove(node);
                if (item is DiagramLink link) Links.Remove(link);
            }
            Selection.Clear();
            return copied;
        }

        // Pastes copies (made through the items' prototype constructors) moved by the offset.
        public bool PasteFromClipboard(Vector offset)
        {
            // Only nodes are pasted, and NodePasted is not raised, unlike MindFusion, which also
            // pastes the copied links. The result is true whenever the clipboard holds anything,
            // links alone included.
            foreach (var node in clipboard.OfType<DiagramNode>())
            {
                var copy = (DiagramNode)Activator.CreateInstance(node.GetType(), node);
                copy.Bounds = Rect.Offset(node.Bounds, offset);
                Nodes.Add(copy);
            }
            return clipboard.Count > 0;
        }

        // Writes the nodes and links: each as an element named after its registered class id,
        // holding what the item writes itself; links name their end nodes by index.
        public void SaveToXml(XmlDocument document)
        {
            var context = new XmlPersistContext();
            var root = document.CreateElement("Diagram");
            document.AppendChild(root);
            // The XML layout is this stub's own, not MindFusion's file format. Items lists nodes
            // before links, so on load every end node exists before its link's indexes are
            // resolved. An end that is not in Nodes is written as -1 and read back as null through
            // ElementAtOrDefault.
            foreach (var item in Items)
            {
                var element = document.CreateElement("Item");
                element.SetAttribute("Class", itemClasses.FirstOrDefault(c => c.Value == item.GetType()).Key ?? item.GetType().FullName);
                if (item is DiagramLink link)
                {
                    context.WriteInt(Nodes.IndexOf(link.Origin), "Origin", element);
                    context.WriteInt(Nodes.IndexOf(link.Destination), "Destination", element);
                }
                item.SaveToXml(element, context);
                root.AppendChild(element);
            }
        }

        // Reads back what SaveToXml wrote; items of unregistered classes are skipped.
        public void LoadFromXml(XmlDocument document)
        {
            ClearAll();
            var context = new XmlPersistContext();
            foreach (XmlElement element in document.DocumentElement?.ChildNodes.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
            {
                if (!itemClasses.TryGetValue(element.GetAttribute("Class"), out var type)) continue;
                var item = (DiagramItem)(type.GetConstructor(new[] { typeof(Diagram) }) != null ? Activator.CreateInstance(type, this) : Activator.CreateInstance(type));
                if (item is DiagramLink link)
                {
                    link.Origin = Nodes.ElementAtOrDefault(context.ReadInt("Origin", element));
                    link.Destination = Nodes.ElementAtOrDefault(context.ReadInt("Destination", element));
                    Links.Add(link);
                }
                else if (item is DiagramNode node) Nodes.Add(node);
                item.LoadFromXml(element, context);
            }
        }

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
        /// <summary>
        /// Copies nothing, so Stroke, Brush, Text and the other look of the prototype are lost.
        /// Only DiagramNode's and DiagramLink's prototype constructors copy bounds, ends and shape,
        /// where MindFusion's copy constructors carry the item's appearance over.
        /// </summary>
        protected DiagramItem(DiagramItem prototype) { }

        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Brush { get; set; }
        public string Text { get; set; }
        public DashStyle StrokeDashStyle { get; set; }
        public AdjustmentHandles EnabledHandles { get; set; }
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
        public Brush TextBrush { get; set; }

        // The z-order is the item's place in its diagram's node or link list (last is on top).
        internal System.Collections.IList zOrderList;

        public void ZTop() => MoveInZOrder(int.MaxValue);
        public void ZBottom() => MoveInZOrder(int.MinValue);
        public void ZLevelUp() => MoveInZOrder(1);
        public void ZLevelDown() => MoveInZOrder(-1);

        /// <summary>
        /// Nodes and links keep separate orders here. For example, in a list of 4, ZLevelUp on
        /// index 3 stays at 3 and ZBottom moves the item to 0. MindFusion ranks all items of a
        /// diagram in one z-order.
        /// </summary>
        private void MoveInZOrder(int by)
        {
            var index = zOrderList?.IndexOf(this) ?? -1;
            if (index < 0) return;
            var target = by == int.MaxValue ? zOrderList.Count - 1 : by == int.MinValue ? 0 : Math.Max(0, Math.Min(zOrderList.Count - 1, index + by));
            zOrderList.RemoveAt(index);
            zOrderList.Insert(target, this);
        }

        protected internal virtual DiagramItemProperties CreateProperties() => new DiagramItemProperties();
        protected internal virtual void SaveProperties(DiagramItemProperties props) { }
        protected internal virtual void RestoreProperties(DiagramItemProperties props) { }
        protected internal virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context) { }
        protected internal virtual void LoadFromXml(XmlElement xmlElement, XmlPersistContext context) { }
        protected internal virtual void CompleteModify(Point end, InteractionState state) { }
    }

    public class DiagramNode : DiagramItem
    {
        public DiagramNode() { }
        public DiagramNode(Diagram diagram) { }
        public DiagramNode(DiagramNode prototype) : base(prototype) { Bounds = prototype.Bounds; }

        public Rect Bounds { get; set; }
        public Size Size => Bounds.Size;

        public void Resize(double width, double height) => Bounds = new Rect(Bounds.X, Bounds.Y, width, height);
        public void Move(double x, double y) => Bounds = new Rect(x, y, Bounds.Width, Bounds.Height);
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

        public Shape Shape { get; set; } = Shapes.Rectangle;
        public TextAlignment TextAlignment { get; set; }
        public AlignmentY TextVerticalAlignment { get; set; }
    }

    public class DiagramLink : DiagramItem
    {
        public DiagramLink() { }
        public DiagramLink(Diagram diagram) { }
        public DiagramLink(DiagramLink prototype) : base(prototype) { Origin = prototype.Origin; Destination = prototype.Destination; Shape = prototype.Shape; }
        public DiagramLink(Diagram diagram, DiagramNode origin, DiagramNode destination) { Origin = origin; Destination = destination; }
        public DiagramLink(DiagramLink prototype, DiagramNode origin, DiagramNode destination) : this(prototype) { Origin = origin; Destination = destination; }

        public DiagramNode Origin { get; set; }
        public DiagramNode Destination { get; set; }
        public LinkShape Shape { get; set; }
        public bool Dynamic { get; set; }
        public bool AutoRoute { get; set; }
        public LinkTextStyle TextStyle { get; set; }
    }

    // Creates items and adds them to the diagram.
    public class Factory
    {
        private readonly Diagram diagram;

        public Factory(Diagram diagram) { this.diagram = diagram; }

        public ShapeNode CreateShapeNode(Rect bounds)
        {
            var node = new ShapeNode(diagram) { Bounds = bounds };
            diagram.Nodes.Add(node);
            return node;
        }

        public DiagramLink CreateDiagramLink(DiagramNode origin, DiagramNode destination)
        {
            var link = new DiagramLink(diagram, origin, destination);
            diagram.Links.Add(link);
            return link;
        }
    }

    // A node outline, known by its id.
    public sealed class Shape
    {
        public Shape(string id) { Id = id; }
        public string Id { get; }

        // The shape library, as a palette lists it.
        public static IList<Shape> Shapes => new[] { MindFusion.Diagramming.Wpf.Shapes.Rectangle, MindFusion.Diagramming.Wpf.Shapes.Ellipse };
    }

    public static class ArrowHeads
    {
        public static Shape None { get; } = new Shape("None");
        public static Shape Arrow { get; } = new Shape("Arrow");
    }

    // The undo history: changes are not recorded here, so there is never anything to undo or redo.
    public class UndoHistory
    {
        private readonly List<object> records = new List<object>();
        public object NextUndo => records.LastOrDefault();
        public object NextRedo => null;
        public void Clear() => records.Clear();
    }

    public class UndoManager
    {
        public bool UndoEnabled { get; set; }
        public UndoHistory History { get; } = new UndoHistory();
        public void Undo() { }
        public void Redo() { }
    }

    public class PrintOptions
    {
        public string DocumentName { get; set; }
        public string HeaderFormat { get; set; }
    }

    public class DiagramPaginator
    {
        public int PageCount => 0;
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(DiagramItem item) { Item = item; }
        public DiagramItem Item { get; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(DiagramNode node) { Node = node; }
        public DiagramNode Node { get; }
    }

    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(DiagramLink link) { Link = link; }
        public DiagramLink Link { get; }
    }

    // An interaction a handler may veto: CancelDrag stops it.
    public class ValidationEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public AdjustmentHandles AdjustmentHandle { get; set; }
        public void CancelDrag() => Cancel = true;
    }

    public class NodeValidationEventArgs : ValidationEventArgs
    {
        public NodeValidationEventArgs(DiagramNode node) { Node = node; }
        public DiagramNode Node { get; }
    }

    public class LinkValidationEventArgs : ValidationEventArgs
    {
        public LinkValidationEventArgs(DiagramLink link, DiagramNode origin, DiagramNode destination) { Link = link; Origin = origin; Destination = destination; }
        public DiagramLink Link { get; }
        public DiagramNode Origin { get; }
        public DiagramNode Destination { get; }
    }

    public static class Shapes
    {
        public static Shape Rectangle { get; } = new Shape("Rectangle");
        public static Shape Ellipse { get; } = new Shape("Ellipse");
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
            // With 5 nodes perRow is ceil(sqrt 5) = 3, so node 4 lands in column 1 of row 1. Each
            // step is the node's own size plus the margin, so nodes of different sizes may
            // overlap.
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
    public class TreeLayout : Layout { }
    public class AnnealLayout : Layout { public bool Randomize { get; set; } }
}
