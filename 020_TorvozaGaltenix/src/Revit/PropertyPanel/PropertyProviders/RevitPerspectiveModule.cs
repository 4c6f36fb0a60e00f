/*
 * Perspective module for Revit made only of auto-properties, with no constructor or logic. Title,
 * icons, keybinding, toolbar, focus rules and views are get-only and have no initializer here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Focus;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar;

namespace Torvoza.Galtenix.Revit.PropertyPanel.PropertyProviders
{
    public class RevitPerspectiveModule : IPerspectiveModule
    {
        public string Title { get; }

        public string IconResourceName { get; }

        public bool IsSelected { get; set; }

        public bool HasMainButton { get; }

        public int MainButtonDesiredOrder { get; }

        public SidebarState SidebarState { get; }

        public SidebarOverlapBehavior OverlapBehavior { get; }

        public Type ViewConfigurationType { get; }

        public Key KeybindingKey { get; }

        public ModifierKeys KeybindingModifiers { get; }

        public PerspectiveTypes Type { get; }

        /// <summary>
        /// Together with IsSelected and CurrentLayout, this is the only state callers can change
        /// after construction.
        /// </summary>
        public List<Layout> LayoutChoices { get; set; }
        
        public IToolbarConfiguration ToolbarConfiguration { get; }

        public IFocusRules FocusRules { get; }

        public Layout CurrentLayout { get; set; }

        public IViewsHandler Views { get; }
    }
}
