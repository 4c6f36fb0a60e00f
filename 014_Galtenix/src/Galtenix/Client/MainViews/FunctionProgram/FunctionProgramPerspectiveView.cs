/*
 * Exposes the function program as a perspective module. It reads its icon name and shortcut
 * through FunctionProgramConfiguration, so the sidebar entry and the module report the same icon
 * and key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Focus;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;

namespace Galtenix.Client.MainViews.FunctionProgram
{
    internal class FunctionProgramPerspectiveView : IPerspectiveModule
    {
        /// <summary>
        /// Read through on each access to the icon and keybinding properties, so a change in the
        /// configuration shows up here too.
        /// </summary>
        private readonly FunctionProgramConfiguration configuration;

        public FunctionProgramPerspectiveView(FunctionProgramConfiguration configuration)
        {
            this.configuration = configuration;
            Views = new ViewsHandler(null);
        }
        public ModuleType ModuleType { get { return ModuleType.FunctionProgram; } }
        public List<Layout> LayoutChoices { get; set; }
        public IToolbarConfiguration ToolbarConfiguration { get; }
        public IFocusRules FocusRules { get; }
        public Layout CurrentLayout { get; set; }
        public IViewsHandler Views { get; }

        public string Title { get; }
        public string IconResourceName { get { return configuration.IconResourceName; } }
        public bool IsSelected { get; set; }
        public bool HasMainButton { get; }
        public int MainButtonDesiredOrder { get; }
        public SidebarState SidebarState { get; }
        public SidebarOverlapBehavior OverlapBehavior { get; }
        public Type ViewConfigurationType { get; }
        /// <summary>
        /// Ctrl+9 arrives here from the configuration's KeybindingKey and KeybindingModifierKeys,
        /// so it only needs changing there.
        /// </summary>
        public Key KeybindingKey { get { return configuration.KeybindingKey; } }
        public ModifierKeys KeybindingModifiers { get { return configuration.KeybindingModifierKeys; } }
    }
}
