/*
 * Shared base for perspective-style modules. The constructor materialises the layouts once, picks
 * the default layout and stores the focus rules. A toolbar factory is kept so that a toolbar
 * configuration is built on each read. Subclasses supply title, icon, key, availability, sidebar
 * button and order, while ribbon overlap, expanded sidebar and the Control modifier are fixed for
 * all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Desktop.Common.Focus;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Perspective.Infrastructure;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;

namespace Galtenix.Client.MainViews.Configuration
{
    abstract class PerspectiveConfigurationBase : IPerspectiveViewConfiguration
    {
        /// <summary>The contract name the ribbon tabs of a perspective are exported under.</summary>
        public const string RibbonTab = nameof(RibbonTab);

        private readonly Func<IToolbarConfiguration> createToolbarConfiguration;

        /// <summary>
        /// The layouts factory is invoked once here. If it returns a deferred query, Layouts keeps
        /// that query, so each later enumeration runs it again.
        /// </summary>
        protected PerspectiveConfigurationBase(Func<IEnumerable<Layout>> layouts, ModuleType perspectiveType, Func<IToolbarConfiguration> createToolbarConfiguration, IFocusRules focusRules)
        {
            Layouts = layouts();
            // First throws InvalidOperationException when no layout has IsDefaultForType set, so
            // construction fails without a default. When several are flagged, the first in
            // sequence wins.
            DefaultLayout = Layouts.First(l => l.IsDefaultForType);
            ModuleType = perspectiveType;
            FocusRules = focusRules;
            this.createToolbarConfiguration = createToolbarConfiguration;
        }

        public IEnumerable<Layout> Layouts { get; }

        public Layout DefaultLayout { get; }

        public ModuleType ModuleType { get; }

        public Desktop.Common.MainViews.SidebarOverlapBehavior OverlapBehavior => Desktop.Common.MainViews.SidebarOverlapBehavior.OverlapsRibbon;

        public ModifierKeys KeybindingModifierKeys => ModifierKeys.Control;

        public Desktop.Common.MainViews.SidebarState SidebarState => Desktop.Common.MainViews.SidebarState.Expanded;

        /// <summary>
        /// Invokes the factory on every read, so each access may yield a new toolbar configuration
        /// rather than a cached one.
        /// </summary>
        public IToolbarConfiguration ToolbarConfiguration => createToolbarConfiguration();

        public IFocusRules FocusRules { get; }

        public abstract string Title { get; }
        public abstract string IconResourceName { get; }
        public abstract Key KeybindingKey { get; }
        public abstract bool AvailableToCurrentUser { get; }
        public abstract bool HasSidebarButton { get; }
        public abstract int DesiredOrder { get; }
    }

}
