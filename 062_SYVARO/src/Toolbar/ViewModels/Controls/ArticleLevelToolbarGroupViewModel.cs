/*
 * Toolbar group whose first two buttons act as create and delete for article group levels, with
 * tooltips rewritten as the selection changes. The constructor subscribes to article-level and
 * project selection changes and takes a snapshot of the current project's article group names
 * sorted by Position. The name at an index equal to a level's Depth labels the level a new item
 * would be created in. Selecting a project describes creating a top-level group and clears the
 * delete tooltip.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace SYVARO.Toolbar.ViewModels.Controls
{
    public class ArticleLevelToolbarGroupViewModel : ToolbarGroupViewModel
    {
        private readonly IList<ArticleGroupName> articleGroupNames;

        public ArticleLevelToolbarGroupViewModel(
            Mediator scope,
            IEnumerable<ToolbarButtonViewModel> buttons,
            int buttonScaleLimit,
            IVisibilityRules visibilityRules = null)
            : base(buttons, buttonScaleLimit, visibilityRules)
        {
            scope.For<ArticleLevel>().Selection.Changed.After += OnArticleLevelSelectionChanged;
            scope.For<ProjectEntity>().Selection.Changed.After += OnProjectSelectionChanged;
            // The snapshot is taken once, so group names added to the cache later are not seen by
            // this instance.
            articleGroupNames = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.Cache.Items<ArticleGroupName>()
                .OrderBy(x => x.Position)
                .ToList();
        }

        private void OnArticleLevelSelectionChanged(IList<ArticleLevel> articleLevels)
        {
            if (!articleLevels.Any())
            {
                return;
            }

            var firstArtileLevel = articleLevels.First();

            // Depth is checked against the name count before it is used as an index: with three
            // names, depth 1 uses articleGroupNames[1] in the create tooltip, while depth 3 or
            // more gets the no-more-levels text.
            if (firstArtileLevel.Depth < articleGroupNames.Count)
            {
                UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_ITEM_GROUP_BELOW"), 
                    articleGroupNames[firstArtileLevel.Depth].Name, firstArtileLevel.NumberAndName));
                UpdateDeleteCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_DELETE_ITEM_GROUP"), firstArtileLevel.NumberAndName));
            }
            else
            {
                UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_ITEM_GROUP_NO_MORE_LEVELS"), 
                    firstArtileLevel.NumberAndName));
                UpdateDeleteCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_DELETE_ITEM_GROUP"), firstArtileLevel.NumberAndName));
            }
        }

        private void OnProjectSelectionChanged(IList<ProjectEntity> projects)
        {
            if (!projects.Any())
            {
                return;
            }

            // With no group names, the create tooltip keeps its previous text and only the delete
            // tooltip is cleared.
            if (!articleGroupNames.IsNullOrEmpty())
            {
                UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_ITEM_GROUP_TOP"), articleGroupNames[0].Name));
            }
            UpdateDeleteCommandTooltip(string.Empty);
        }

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
