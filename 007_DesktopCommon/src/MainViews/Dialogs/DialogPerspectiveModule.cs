/*
 * A do-nothing perspective module for dialogs, plus the empty focus-rules, layout and toolbar
 * types it returns. It has an empty title and icon. Its toolbar menu yields no tabs, its focus
 * rules are an empty dictionary and its layout is a placeholder. This lets code that expects a
 * perspective module run inside a dialog, with only the views handler supplied from outside.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Focus;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Common.MainViews.Dialogs
{
    public class DialogPerspectiveModule : IPerspectiveModule
    {
        public string Title { get; } = string.Empty;

        public string IconResourceName { get; } = string.Empty;

        public int MainButtonDesiredOrder { get; } = 9999999;

        public SidebarState SidebarState { get; } = SidebarState.Narrow;

        public Type ViewConfigurationType { get; } = typeof(DialogPerspectiveModule);

        public List<Layout> LayoutChoices { get; set; } = new List<Layout>();

        public IToolbarConfiguration ToolbarConfiguration { get; } = new EmptyToolbarConfiguration();

        public IFocusRules FocusRules { get; } = new EmptyFocusRules();

        public Layout CurrentLayout { get; set; } = new EmptyLayout();

        public DialogPerspectiveModule(IViewsHandler viewsHandler)
        {
            Views = viewsHandler;
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// HasMainButton, OverlapBehavior and ModuleType are never assigned, so they keep their
        /// default values. With HasMainButton false, ModuleManager neither marks this module
        /// selected nor deselects another module when switching to it.
        /// </summary>
        public bool HasMainButton { get; }

        public SidebarOverlapBehavior OverlapBehavior { get; }

        public Key KeybindingKey => Key.None;

        public ModifierKeys KeybindingModifiers => ModifierKeys.None;

        public ModuleType ModuleType { get; }

        public IViewsHandler Views { get; }
    }

    public class EmptyFocusRules : Dictionary<Tuple<Type, Type>, TabType>, IFocusRules
    {
    }

    public class EmptyLayout : Layout
    {
        /// <summary>
        /// A placeholder layout built with fixed arguments, ModuleType.Undefined and
        /// UserHasPermission.Yes.
        /// </summary>
        public EmptyLayout() : base("notinuse", ModuleType.Undefined, string.Empty, true, UserHasPermission.Yes)
        {
        }
    }

    internal class EmptyToolbarConfiguration : IToolbarConfiguration
    {
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            // yield break produces an empty sequence, so callers building the menu get no tabs.
            yield break;
        }
    }
}
