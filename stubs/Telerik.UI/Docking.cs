// Stand-in for Telerik's RadDocking (Telerik UI for WPF docking: panes, pane groups, split containers,
// layout save/load), which can't be had here. Plain stand-in over standard WPF items controls: no
// drag-docking or floating windows; the layout is saved as XML of split containers, groups and the
// panes' serialization tags, and loading rebuilds it through the ElementLoading event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs()
        {
        }

        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}

namespace Telerik.Windows.Controls.Docking
{
    public enum DockState { DockedLeft, DockedRight, DockedTop, DockedBottom, FloatingDockable, FloatingOnly }

    public enum DockPosition { Center, Left, Right, Top, Bottom }

    public class StateChangeEventArgs : RadRoutedEventArgs
    {
        public StateChangeEventArgs(IEnumerable<RadPane> panes)
        {
            Panes = panes.ToList();
        }

        public IEnumerable<RadPane> Panes { get; }
    }

    public class ToolWindow : Window
    {
    }

    public class DefaultGeneratedItemsFactory
    {
        public virtual ToolWindow CreateToolWindow() => new ToolWindow();
    }
}

namespace Telerik.Windows.Controls.Navigation
{
    public static class RadWindowInteropHelper
    {
        public static readonly DependencyProperty AllowTransparencyProperty =
            DependencyProperty.RegisterAttached("AllowTransparency", typeof(bool), typeof(RadWindowInteropHelper), new PropertyMetadata(true));

        public static readonly DependencyProperty ClipMaskCornerRadiusProperty =
            DependencyProperty.RegisterAttached("ClipMaskCornerRadius", typeof(CornerRadius), typeof(RadWindowInteropHelper), new PropertyMetadata(default(CornerRadius)));

        public static readonly DependencyProperty OpaqueWindowBackgroundProperty =
            DependencyProperty.RegisterAttached("OpaqueWindowBackground", typeof(Brush), typeof(RadWindowInteropHelper), new PropertyMetadata(null));

        public static void SetAllowTransparency(DependencyObject element, bool value) => element.SetValue(AllowTransparencyProperty, value);

        public static void SetClipMaskCornerRadius(DependencyObject element, CornerRadius value) => element.SetValue(ClipMaskCornerRadiusProperty, value);

        public static void SetOpaqueWindowBackground(DependencyObject element, Brush value) => element.SetValue(OpaqueWindowBackgroundProperty, value);
    }
}

namespace Telerik.Windows.Controls
{
    public class RadPane : HeaderedContentControl
    {
        /// <summary>
        /// IsHidden and IsPinned are plain flags in this stub and change nothing on screen, whereas
        /// in the library setting IsHidden hides the pane and clearing IsPinned auto-hides it at
        /// the docking's edge.
        /// </summary>
        public bool IsHidden { get; set; }

        public bool IsPinned { get; set; } = true;

        public bool IsSelected
        {
            get => Parent is RadPaneGroup group && ReferenceEquals(group.SelectedItem, this);
            set
            {
                if (value && Parent is RadPaneGroup group)
                    group.SelectedItem = this;
            }
        }

        /// <summary>
        /// Always false in this stub, because nothing floats, whereas in the library it is true
        /// while the pane sits in a floating tool window.
        /// </summary>
        public bool IsFloating => false;

        public object Title { get; set; }

        /// <summary>Removes the pane from the group holding it.</summary>
        public void RemoveFromParent()
        {
            if (Parent is ItemsControl owner)
                owner.Items.Remove(this);
        }

        public RadSplitContainer GetParentSplitContainer() => (Parent as FrameworkElement)?.Parent as RadSplitContainer;

        /// <summary>
        /// This stub never calls this hook, whereas the library calls it when the pane's dock state
        /// changes.
        /// </summary>
        protected virtual void OnStateChange(RadRoutedEventArgs routedEventArgs)
        {
        }

        /// <summary>Called when the pane becomes or stops being its group's selected pane.</summary>
        protected virtual void OnIsSelectedChanged(bool oldValue, bool newValue)
        {
        }

        /// <summary>Raised when the pane becomes its group's selected pane.</summary>
        public event EventHandler Activated;

        internal void RaiseIsSelectedChanged(bool newValue)
        {
            OnIsSelectedChanged(!newValue, newValue);
            if (newValue)
                Activated?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RadPaneGroup : TabControl
    {
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            foreach (var pane in e.RemovedItems.OfType<RadPane>())
                pane.RaiseIsSelectedChanged(false);
            foreach (var pane in e.AddedItems.OfType<RadPane>())
                pane.RaiseIsSelectedChanged(true);
        }

        /// <summary>Adds the pane to this group; the position within the group is not kept.</summary>
        public void AddItem(RadPane pane, DockPosition dockPosition)
        {
            Items.Add(pane);
            SelectedItem = pane;
        }
    }

    public class RadSplitContainer : ItemsControl
    {
        public DockState InitialPosition { get; set; }

        public Orientation Orientation { get; set; }
    }

    public class LayoutSerializationLoadingEventArgs : EventArgs
    {
        public LayoutSerializationLoadingEventArgs(string serializationTag)
        {
            AffectedElementSerializationTag = serializationTag;
        }

        public string AffectedElementSerializationTag { get; }

        internal DependencyObject AffectedElement { get; private set; }

        public void SetAffectedElement(DependencyObject element) => AffectedElement = element;
    }

    public class RadDocking : ItemsControl
    {
        public static readonly DependencyProperty SerializationTagProperty =
            DependencyProperty.RegisterAttached("SerializationTag", typeof(string), typeof(RadDocking), new PropertyMetadata(null));

        public event EventHandler<LayoutSerializationLoadingEventArgs> ElementLoading;

        /// <summary>
        /// This stub never raises PreviewClose or PaneStateChange, whereas the library raises them
        /// when panes are about to close or when their state changes.
        /// </summary>
        public event EventHandler<StateChangeEventArgs> PreviewClose;

        public event EventHandler<RadRoutedEventArgs> PaneStateChange;

        public object DocumentHost { get; set; }

        public IEnumerable<RadSplitContainer> SplitContainers => Items.OfType<RadSplitContainer>();

        public IEnumerable<RadPane> Panes =>
            SplitContainers.Concat(new[] { DocumentHost as RadSplitContainer }.Where(s => s != null))
                .SelectMany(s => s.Items.OfType<RadPaneGroup>())
                .SelectMany(g => g.Items.OfType<RadPane>());

        public static string GetSerializationTag(DependencyObject element) => (string)element.GetValue(SerializationTagProperty);

        public static void SetSerializationTag(DependencyObject element, string value) => element.SetValue(SerializationTagProperty, value);

        public static DockState GetDockState(DependencyObject element) =>
            element is RadSplitContainer split ? split.InitialPosition : DockState.DockedLeft;

        /// <summary>Writes the split containers, their groups and the panes' serialization tags.</summary>
        public void SaveLayout(Stream destination)
        {
            // Only the split containers in Items are written; DocumentHost and everything placed
            // in it are left out. The library's layout XML also keeps sizes, selection and pane
            // properties, which are lost here.
            var layout = new XElement("RadDocking",
                SplitContainers.Select(s => new XElement("RadSplitContainer",
                    new XAttribute("InitialPosition", s.InitialPosition),
                    s.Items.OfType<RadPaneGroup>().Select(g => new XElement("RadPaneGroup",
                        g.Items.OfType<RadPane>().Select(p => new XElement("RadPane",
                            new XAttribute("SerializationTag", GetSerializationTag(p) ?? string.Empty))))))));
            layout.Save(destination);
        }

        /// <summary>
        /// Rebuilds the layout; each pane comes from the ElementLoading handler by its tag (panes
        /// that no handler supplies are left out).
        /// </summary>
        public void LoadLayout(Stream source)
        {
            var layout = XElement.Load(source);
            Items.Clear();
            foreach (var splitElement in layout.Elements("RadSplitContainer"))
            {
                Enum.TryParse((string)splitElement.Attribute("InitialPosition"), out DockState position);
                var split = new RadSplitContainer { InitialPosition = position };
                foreach (var groupElement in splitElement.Elements("RadPaneGroup"))
                {
                    var group = new RadPaneGroup();
                    foreach (var paneElement in groupElement.Elements("RadPane"))
                    {
                        var args = new LayoutSerializationLoadingEventArgs((string)paneElement.Attribute("SerializationTag"));
                        ElementLoading?.Invoke(this, args);
                        if (args.AffectedElement is RadPane pane)
                            group.Items.Add(pane);
                    }

                    split.Items.Add(group);
                }

                Items.Add(split);
            }
        }
    }
}
