/*
 * Views menu provider for the article perspective. It answers only for ModuleType.Articles and
 * never reports itself as the default. Buttons and CustomButtonGroups are get-only with no
 * initializer or constructor, so both stay null.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using Desktop.Common;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Resources;
using Desktop.Common.Toolbar.Controls;

using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;

using Domain;

using Languages;

using Resources;

using Infrastructure.ORM;
using Infrastructure.Syntax;


namespace Galtenix.Client.MainViews.Articles
{
    internal class ArticlePerspectiveViewsMenuProvider : IViewsMenuProvider
    {
        #region Properties
        public IEnumerable<IToolbarButtonViewModel> Buttons { get; }
        public bool IsDefault 
        { 
            get { return false; } 
        }
        public IEnumerable<ICustomButtonGroup> CustomButtonGroups { get; }
        #endregion

        #region Functions
        public bool CanProvideFor(ModuleType type)
        {
            return type == ModuleType.Articles;
        }
        #endregion
    }
}
