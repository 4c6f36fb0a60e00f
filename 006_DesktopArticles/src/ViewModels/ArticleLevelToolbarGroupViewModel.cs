/*
 * Keeps the tooltips of the create and delete buttons in an article level toolbar group in step
 * with the current selection. The constructor loads the article group names once from the cache,
 * ordered by Position, and subscribes to selection changes of article levels and projects; each
 * change rewrites the tooltips of the first two buttons from localized format strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Articles.ViewModels
{
    public class ArticleLevelToolbarGroupViewModel : ToolbarGroupViewModel
    {
        /// <summary>
        /// Indexed by article level depth: the name at index d goes into the create tooltip for a
        /// level of depth d.
        /// </summary>
        private readonly IList<ArticleGroupName> articleGroupNames;

        public ArticleLevelToolbarGroupViewModel(Mediator scope, IEnumerable<ToolbarButtonViewModel> buttons,
                                                 int buttonScaleLimit, IItemCache cache, IVisibilityRules visibilityRules = null)
            : base(buttons, buttonScaleLimit, visibilityRules)
        {
            scope.For<ArticleLevel>().Selection.Changed.After += OnArticleLevelSelectionChanged;
            scope.For<ProjectEntity>().Selection.Changed.After += OnProjectSelectionChanged;

            articleGroupNames = cache.Items<ArticleGroupName>()
                                     .OrderBy(x => x.Position)
                                     .ToList();
        }

        private void OnArticleLevelSelectionChanged(IList<ArticleLevel> articleLevels)
        {
            if(!articleLevels.Any()) return;

            var articleLevel = articleLevels.First();

            // With three group names, depths 0 to 2 name the group to create below, and depth 3 or
            // more gets the no-more-levels text; the delete tooltip is the same in both branches.
            // Only the first selected level is used.
            if (articleLevel.Depth < articleGroupNames.Count)
            {
                UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_ITEM_GROUP_BELOW"), articleGroupNames[articleLevel.Depth].Name, articleLevel.NumberAndName));
                UpdateDeleteCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_DELETE_ITEM_GROUP"), articleLevel.NumberAndName));
            }
            else
            {
                UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_ITEM_GROUP_NO_MORE_LEVELS"), articleLevel.NumberAndName));
                UpdateDeleteCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_DELETE_ITEM_GROUP"), articleLevel.NumberAndName));
            }
        }

        private void OnProjectSelectionChanged(IList<ProjectEntity> projects)
        {
            if(!projects.Any()) return;

            // With no group names the create tooltip keeps its previous text, while the delete
            // tooltip is cleared on every non-empty project selection.
            if (!articleGroupNames.IsNullOrEmpty())
                UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_ITEM_GROUP_TOP"), articleGroupNames[0].Name));

            UpdateDeleteCommandTooltip(string.Empty);
        }

        /// <summary>
        /// Assumes Buttons holds the create button at index 0 and the delete button at index 1.
        /// </summary>
        private void UpdateCreateCommandTooltip(string toolTip)
        {
            Buttons[0].ToolTip = toolTip;
        }

        private void UpdateDeleteCommandTooltip(string toolTip)
        {
            Buttons[1].ToolTip = toolTip;
        }
    }
}
