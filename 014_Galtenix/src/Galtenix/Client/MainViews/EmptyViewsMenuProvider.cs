/*
 * Supplies a views menu provider that has no buttons and no custom button groups, reports itself
 * as the default and accepts every module type, so a views menu built from it stays empty.
 */
namespace Galtenix.Client.MainViews
{
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.MainViews;
    using Desktop.Common.Perspective;
    using Desktop.Common.Toolbar.Controls;

    public class EmptyViewsMenuProvider : IViewsMenuProvider
    {
        /// <summary>
        /// A new empty list is created on each get.
        /// </summary>
        public IEnumerable<IToolbarButtonViewModel> Buttons
        {
            get
            {
                return new List<IToolbarButtonViewModel>();
            }
        }

        public bool IsDefault
        {
            get
            {
                return true;
            }
        }

        public IEnumerable<ICustomButtonGroup> CustomButtonGroups
        {
            get
            {
                return Enumerable.Empty<ICustomButtonGroup>();
            }
        }

        /// <summary>
        /// Accepts every module type without looking at it.
        /// </summary>
        public bool CanProvideFor(ModuleType type)
        {
            return true;
        }
    }
}
