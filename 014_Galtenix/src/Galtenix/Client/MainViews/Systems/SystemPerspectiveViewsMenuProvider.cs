/*
 * Answers only for the Systems module type and is never the default provider; Buttons and
 * CustomButtonGroups are never assigned, so they read null.
 */
using System.Collections.Generic;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Articles;
using Galtenix.Client.MainViews.Common.Tabs;

namespace Galtenix.Client.MainViews.Systems
{
    internal class SystemPerspectiveViewsMenuProvider : IViewsMenuProvider
    {
        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }
        public IEnumerable<ICustomButtonGroup> CustomButtonGroups { get; }
        public bool IsDefault => false;

        /// <summary>
        /// Equality on the enum means no other module type is matched.
        /// </summary>
        public bool CanProvideFor(ModuleType type)
        {
            return type == ModuleType.Systems;
        }
    }
}
