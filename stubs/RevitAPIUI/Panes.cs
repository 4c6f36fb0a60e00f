// Stand-in for Autodesk's RevitAPIUI (Revit is a host program that can't be had here): UI
// events, dockable panes and options-dialog tabs, kept as plain objects; nothing is shown.
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events {
    public class RevitAPIEventArgs : EventArgs {
        /// <summary>
        /// Always false here, since nothing can cancel an event in this stub, whereas in Revit it
        /// reports whether the event has been cancelled.
        /// </summary>
        public bool IsCancelled() { return false; }
    }

    public class IdlingEventArgs : RevitAPIEventArgs {
    }

    public class ViewActivatedEventArgs : RevitAPIEventArgs {
        public ViewActivatedEventArgs(View previous, View current) { PreviousActiveView = previous; CurrentActiveView = current; }
        public View PreviousActiveView { get; private set; }
        public View CurrentActiveView { get; private set; }
    }

    public class DisplayingOptionsDialogEventArgs : RevitAPIEventArgs {
        public IDictionary<string, TabbedDialogExtension> Tabs { get; } = new Dictionary<string, TabbedDialogExtension>();
        public void AddTab(string name, TabbedDialogExtension extension) { Tabs.Add(name, extension); }
    }
}

namespace Autodesk.Revit.UI {
    public class TabbedDialogExtension {
        public TabbedDialogExtension(FrameworkElement control, Action onOk) { Control = control; OnOk = onOk; }
        public FrameworkElement Control { get; private set; }
        public Action OnOk { get; private set; }
    }

    public class DockablePaneId {
        public DockablePaneId(Guid guid) { Guid = guid; }
        public Guid Guid { get; private set; }
        public override bool Equals(object obj) { return obj is DockablePaneId d && d.Guid == Guid; }
        public override int GetHashCode() { return Guid.GetHashCode(); }
    }

    /// <summary>Ids of the host's own panes (a fixed id, so a plug-in pane can be tabbed behind it).</summary>
    public static class DockablePanes {
        public static class BuiltInDockablePanes {
            public static DockablePaneId PropertiesPalette { get; } = new DockablePaneId(new Guid("b1d5b5a0-0000-4000-8000-000000000001"));
        }
    }

    public enum DockPosition {
        Tabbed,
    }

    public class DockablePaneState {
        public DockPosition DockPosition { get; set; }
        public DockablePaneId TabBehind { get; set; }
    }

    public class DockablePaneProviderData {
        public FrameworkElement FrameworkElement { get; set; }
        public DockablePaneState InitialState { get; set; }
    }

    public interface IDockablePaneProvider {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    /// <summary>A registered pane; showing and hiding only flips its state.</summary>
    public class DockablePane {
        private bool shown;
        internal DockablePane(DockablePaneId id, string title, DockablePaneProviderData data) { Id = id; Title = title; Data = data; }
        public DockablePaneId Id { get; private set; }
        public string Title { get; private set; }
        internal DockablePaneProviderData Data { get; private set; }
        public void Show() { shown = true; }
        public void Hide() { shown = false; }
        public bool IsShown() { return shown; }
    }
}
