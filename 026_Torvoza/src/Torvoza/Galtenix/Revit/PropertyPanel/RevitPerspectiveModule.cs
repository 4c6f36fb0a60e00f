using AddIns.Frontend.WPF.PropertyPanel;
using Autodesk.Revit.DB;
using Desktop.Common.Commands;
using Desktop.Common.Focus;
using Desktop.Common.MainViews;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Visibility;
using Languages;
using Ninject;
using Torvoza.Galtenix.Revit.ExternalCommands;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
    /// <summary>
    /// Perspective for module "property panel".
    /// </summary>
    public class RevitPerspectiveModule : IPerspectiveModule
    {
        /// <summary>
        /// Gets the title.
        /// <see cref="IModule.Title" />.
        /// </summary>
        public string Title { get; }

        /// <inheritdoc />
        public string IconResourceName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this module is selected.
        /// <see cref="IModule.IsSelected" />
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets a value indicating whether the module has a main button.
        /// </summary>
        public bool HasMainButton { get; }

        /// <summary>
        /// Expected index in the button list.
        /// <see cref="IModule.MainButtonDesiredOrder" />
        /// </summary>
        public int MainButtonDesiredOrder { get; }

        /// <summary>
        /// Gets SidebarState.
        /// <see cref="IPerspectiveModule.SidebarState" />
        /// </summary>
        public SidebarState SidebarState { get; }

        /// <summary>
        /// Gets OverlapBehavior.
        /// <see cref="IPerspectiveModule.OverlapBehavior" />
        /// </summary>
        public SidebarOverlapBehavior OverlapBehavior { get; }

        /// <inheritdoc />
        public Type ViewConfigurationType { get; }

        /// <inheritdoc />
        public Key KeybindingKey { get; }

        /// <inheritdoc />
        public ModifierKeys KeybindingModifiers { get; }

        /// <summary>
        /// Gets the module type.
        /// <see cref="IModule.ModuleType" />.
        /// </summary>
        public ModuleType ModuleType
        {
            // Fixed to the property panel type; it is the only member here not backed by an
            // auto-property.
            get { return ModuleType.PropertyPanel; }
        }

        /// <summary>
        /// Gets or sets the list of available layouts.
        /// <see cref="IPerspectiveModule.LayoutChoices"/>
        /// </summary>
        public List<Layout> LayoutChoices { get; set; }

        /// <summary>
        /// Gets the toolbar configuration.
        /// <see cref="IModule.ToolbarConfiguration" />.
        /// </summary>
        public IToolbarConfiguration ToolbarConfiguration { get; }

        /// <summary>
        /// Gets focus rules that defines, how the focus is switched if e.g. a module gets the focus.
        /// <see cref="IModule.FocusRules" />.
        /// </summary>
        public IFocusRules FocusRules { get; }

        /// <summary>
        /// Gets or sets the current layout.
        /// <see cref="IPerspectiveModule.CurrentLayout"/>
        /// </summary>
        public Layout CurrentLayout { get; set; }

        /// <summary>
        /// <see cref="IModule.Views"/>.
        /// </summary>
        public IViewsHandler Views { get; }
    }
}
