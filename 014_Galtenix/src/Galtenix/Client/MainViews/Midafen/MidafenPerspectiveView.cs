/*
 * Implements the perspective-module interface for the Midafen module type around a
 * MidafenConfiguration. The keybinding properties come from the configuration, and ModuleType is
 * fixed to Midafen. The get-only auto-properties other than Views are never assigned, so they read
 * null, false or zero. The settable ones hold whatever callers set.
 */
using System;
using System.Collections.Generic;

using System.Windows.Input;
using Desktop.Common.Perspective.Infrastructure;

using System.Windows.Controls.Ribbon;

using Desktop.Common.Focus;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;
using Galtenix.Client.MainViews.Configuration;
using Frontend.WPF.PropertyChanged;
using Desktop.Common.Panes;

namespace Galtenix.Client.MainViews.Midafen
{
    internal class MidafenPerspectiveView : IPerspectiveModule
    {
        private readonly MidafenConfiguration configuration;

        public MidafenPerspectiveView(MidafenConfiguration configuration)
        {
            this.configuration = configuration;
            // Views is created here with a null argument, unlike PerspectiveModule, which receives
            // its handler from its caller.
            Views = new ViewsHandler(null);
        }

        public string Title { get; }
        public string IconResourceName { get; }
        public bool IsSelected { get; set; }
        public bool HasMainButton { get; }
        public int MainButtonDesiredOrder { get; }
        public SidebarState SidebarState { get; }
        public SidebarOverlapBehavior OverlapBehavior { get; }
        public Type ViewConfigurationType { get; }
        /// <summary>
        /// These forward to the configuration, whose keybinding properties are never assigned, so
        /// both read the enum defaults.
        /// </summary>
        public Key KeybindingKey => configuration.KeybindingKey;
        public ModifierKeys KeybindingModifiers => configuration.KeybindingModifierKeys;
        public ModuleType ModuleType => ModuleType.Midafen;
        public List<Layout> LayoutChoices { get; set; }
        public IToolbarConfiguration ToolbarConfiguration { get; }
        public IFocusRules FocusRules { get; }
        public Layout CurrentLayout { get; set; }
        public IViewsHandler Views { get; }
    }
}
