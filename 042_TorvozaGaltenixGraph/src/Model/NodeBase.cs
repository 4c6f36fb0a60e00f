/*
 * Abstract diagram node whose drawn size encodes a domain object's area: the side of a square node
 * is sqrt(area × Scale), so width × height / Scale gives the area back. Each node subscribes to
 * its Diagram's PropertyChanged and, when Scale changes, resizes itself through
 * NotifyNodeObjectSet. A user resize comes in through OnSizeChanged, which either writes the new
 * area into the object or, under a lock, recomputes one side to keep the area fixed. The _inResize
 * flag stops these two paths from triggering each other. Anchor points are created on OnAdd and
 * rebuilt after each size change.
 */
using MindFusion.Diagramming.Wpf;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace Torvoza.Galtenix.Graph.Model
{
    public abstract class NodeBase : TemplatedNode, INotifyPropertyChanged
    {
        #region Data members

        /// <summary>
        /// Corner radius used by AdjustAnchorPattern: r − r/√2 ≈ 5.86 is the inset from the
        /// bounding corner to the 45° point of a quarter circle of radius 20.
        /// </summary>
        const double radiusX = 20;
        const double radiusY = 20;
        private AnchorPoint _apTopLeft;
        private AnchorPoint _apTopRight;
        private AnchorPoint _apBottomLeft;
        private AnchorPoint _apBottomRight;
        /// <summary>
        /// The four centre anchors are static, created once and shared by all nodes; only the
        /// corner anchors are per instance, because they are moved for each node's size.
        /// </summary>
        private static AnchorPoint _apCenterTop;
        private static AnchorPoint _apCenterBottom;
        private static AnchorPoint _apCenterLeft;
        private static AnchorPoint _apCenterRight;

        /// <summary>
        /// May be null when the node is built without a diagram; Area, SizeArea and
        /// NotifyNodeObjectSet read _diagram.Scale without checking.
        /// </summary>
        internal Diagram _diagram;
        private readonly bool _adjustAnchorPattern;
        protected bool _inResize;
        private PropertyChangedEventHandler DiagramChangedEventHandler;

        #endregion // Data members

        #region Constructor
        /// <summary>
        /// Copies share the prototype's diagram but subscribe their own handler;
        /// _adjustAnchorPattern is not assigned here, so copies keep it false.
        /// </summary>
        protected NodeBase(NodeBase prototype) : base(prototype)
        {
            _diagram = prototype._diagram;
            DiagramChangedEventHandler = new PropertyChangedEventHandler(DiagramPropertyChanged);
            if (_diagram != null)
            {
                _diagram.PropertyChanged += DiagramChangedEventHandler;
            }
        }
        protected NodeBase(Diagram diagram, bool adjustAnchorPattern)
        {
            _diagram = diagram;
            _adjustAnchorPattern = adjustAnchorPattern;
            LockMode = LockNode.None;

            DiagramChangedEventHandler = new PropertyChangedEventHandler(DiagramPropertyChanged);
            if (_diagram != null)
            {
                _diagram.PropertyChanged += DiagramChangedEventHandler;
            }
        }

        #endregion // Constructor

        public enum LockNode { None, LockX, LockY }

        #region Node Data

        /// <summary>
        /// Gets the area of the node in m2.
        /// </summary>
        public decimal Area
        {
            // Example: 40 × 30 at Scale 100 gives 1200 / 100 = 12. decimal.Round with 0 digits
            // rounds half to even, and a Scale of 0 throws DivideByZeroException.
            get
            {
                return decimal.Round(
                    (decimal)(Size.Width * Size.Height) / _diagram.Scale,
                    0);
            }
        }

        protected abstract decimal DefaultArea
        {
            get;
        }

        /// <summary>
        /// Assigning adds this node's handler to the new diagram; any earlier diagram keeps its own
        /// subscription.
        /// </summary>
        public Diagram Diagram
        {
            set
            {
                _diagram = value;
                _diagram.PropertyChanged += DiagramChangedEventHandler;
            }
        }

        /// <summary>
        /// None lets a resize change the object's area; LockX or LockY keeps the area and
        /// recomputes one side in OnSizeChanged.
        /// </summary>
        public LockNode LockMode { get; set; }

        /// <summary>
        /// Gets the actual object area in m2.
        /// </summary>
        protected abstract decimal ObjectArea
        {
            get;
        }

        protected abstract void SetObjectArea(decimal newArea);

        /// <summary>
        /// Inverse of Area for a square: an area of 12 at Scale 100 gives a side of sqrt(1200) ≈
        /// 34.64. An ObjectArea of zero falls back to DefaultArea.
        /// </summary>
        public Size SizeArea
        {
            get
            {
                var area = ObjectArea;
                if (area == decimal.Zero)
                {
                    area = DefaultArea;
                }

                double size = System.Math.Sqrt((double)(area * _diagram.Scale));
                return new Size(size, size);
            }
        }
        #endregion // Node Data

        #region Z-Level commands

        /// <summary>
        /// These wrappers take an object parameter so they fit a command's execute signature; the
        /// argument is ignored.
        /// </summary>
        public void ZLevelBottom(object param)
        {
            ZBottom();
        }

        public void ZLevelDecrease(object param)
        {
            ZLevelDown();
        }

        public void ZLevelIncrease(object param)
        {
            ZLevelUp();
        }

        public void ZLevelTop(object param)
        {
            ZTop();
        }

        #endregion // Z-Level commands

        #region Methods
        /// <summary>
        /// Empty hook that derived nodes override to add their own entries to a context menu.
        /// </summary>
        public virtual void CreateContextMenuItems(ObservableCollection<object> menuItems)
        {
        }

        /// <summary>
        /// Resizes the node to match the area of its domain object.
        /// </summary>
        protected void NotifyNodeObjectSet()
        {
            // _inResize is set around each Resize so that OnSizeChanged does not write the default
            // size back into the object as its area.
            decimal objectArea = ObjectArea;
            if ( objectArea == decimal.Zero )
            {
                // Object does not support the “Area” property, node should use the default size.
                double size = System.Math.Sqrt((double)(DefaultArea * _diagram.Scale));
                _inResize = true;
                Resize(size, size);
                _inResize = false;
                return;
            }

            // Resizes only when the rounded drawn area differs: 40 × 30 at Scale 100 against an
            // object area of 12 is left alone.
            if (Area != objectArea)
            {
                Size sizeArea = SizeArea;
                _inResize = true;
                Resize(sizeArea.Width, sizeArea.Height);
                _inResize = false;
            }
        }
        protected override void OnAdd()
        {
            base.OnAdd();
            SetupAnchorPattern();
        }

        /// <summary>
        /// Entry point for size changes. It returns early while a resize is in progress and
        /// otherwise sets _inResize, so its own Resize call does not recurse back here.
        /// </summary>
        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();

            // If we are inResize we either came from DiagramPropertyChanged() or
            // we are in the process of scaling the node,
            // so we don't want to set the new area again.
            if (_inResize)
            {
                return;
            }

            _inResize = true;
            if (LockMode != LockNode.None)
            {
                if (LockMode == LockNode.LockY)
                {
                    // LockY keeps the width and solves height = area × Scale / width: area 12,
                    // Scale 100, width 40 gives height 30. LockX keeps the height and solves the
                    // width the same way. An ObjectArea of 0 yields a side of 0.
                    Resize(Bounds.Width, (double)ObjectArea * _diagram.Scale / Bounds.Width);
                }
                else
                {
                    Resize((double)ObjectArea * _diagram.Scale / Bounds.Height, Bounds.Height);
                }
            }
            else if (_diagram != null)
            {
                // With no lock, the new rounded area becomes the object's area.
                SetObjectArea(Area);
            }

            // Adjust the anchor points according to the new size.
            if (_apTopLeft != null)
            {
                SetupAnchorPattern();
            }
            _inResize = false;
        }

        /// <summary>
        /// The brush is replaced only when the colour actually differs. ColorConverter accepts
        /// names or hex strings such as "#FF0000" and throws FormatException for text it cannot
        /// parse.
        /// </summary>
        protected void SetBrushColor(string colorString)
        {
            if (Brush is System.Windows.Media.SolidColorBrush)
            {
                if (((System.Windows.Media.SolidColorBrush)Brush).Color != (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorString))
                {
                    Brush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorString));
                }
            }
            else
            {
                Brush = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colorString));
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Reacts only to Scale changes and ignores them while this node is resizing.
        /// </summary>
        void DiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "Scale") && !_inResize)
            {
                NotifyNodeObjectSet();
            }
        }
        #endregion // Event handlers

        #region Utilities

        protected void SetupAnchorPattern()
        {
            // The pattern is created first because AdjustAnchorPattern writes into the corner
            // fields that CreateAnchorPattern has just assigned; on a first call those fields
            // would otherwise be null.
            AnchorPattern ap = CreateAnchorPattern();
            if (_adjustAnchorPattern)
                AdjustAnchorPattern();
            AnchorPattern = ap;
        }

        void AdjustAnchorPattern()
        {
            // Anchor coordinates are percentages of the bounds. For width 100, fractX = 100 × 5.86
            // / 100 ≈ 5.86, so the top-left anchor moves to about (5.86, fractY) and the other
            // corners mirror it as 100 − fract.
            double fractX = 100 * (radiusX - System.Math.Sqrt(radiusX * radiusX / 2)) / Bounds.Width;
            double fractY = 100 * (radiusY - System.Math.Sqrt(radiusY * radiusY / 2)) / Bounds.Height;
            _apTopLeft.X = fractX;
            _apTopLeft.Y = fractY;
            _apTopRight.X = 100 - fractX;
            _apTopRight.Y = fractY;
            _apBottomLeft.X = fractX;
            _apBottomLeft.Y = 100 - fractY;
            _apBottomRight.X = 100 - fractX;
            _apBottomRight.Y = 100 - fractY;
        }

        AnchorPattern CreateAnchorPattern()
        {
            _apTopLeft = new AnchorPoint(0, 0, true, true);
            _apTopRight = new AnchorPoint(100, 0, true, true);
            _apBottomLeft = new AnchorPoint(0, 100, true, true);
            _apBottomRight = new AnchorPoint(100, 100, true, true);
            // The centre anchors are built only on the first call by any node; later calls reuse
            // them.
            if (_apCenterTop == null)
            {
                _apCenterTop = new AnchorPoint(50, 0, true, true);
                _apCenterBottom = new AnchorPoint(50, 100, true, true);
                _apCenterLeft = new AnchorPoint(0, 50, true, true);
                _apCenterRight = new AnchorPoint(100, 50, true, true);
            }
            return new AnchorPattern(
                new AnchorPoint[]{
                    _apTopLeft, 
                    _apTopRight, 
                    _apBottomLeft, 
                    _apBottomRight,
                    _apCenterTop, 
                    _apCenterRight, 
                    _apCenterBottom, 
                    _apCenterLeft});
        }

        #endregion // Utilities

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// Throws ArgumentException when the name is not a public instance property. Because of
        /// [Conditional("DEBUG")], calls to it are compiled only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real, public, instance property on this object.
            if (GetType().GetProperty(propertyName) == null)
            {
                throw new System.ArgumentException("Property not found", propertyName);
            }
        }
        #endregion // INotifyPropertyChanged Members
    }
}
