/*
 * Adds the article module's three pane GUIDs, each tied to the pane configuration of its view
 * model, to the shared static GUID map.
 */
using System;
using System.Collections.Generic;
using Desktop.Articles.ViewModels;
using Desktop.Common;
using Desktop.Common.ModuleRegistration;
using Infrastructure.Extensions;

namespace Desktop.Articles.Configuration
{
    public class RegisterArticleGuidMappings : INeedToRegisterGuidMappings
    {
        public void RegisterGuidToTypeMappings()
        {
            // This dictionary compares keys ignoring case, so the same GUID written in lower- or
            // upper-case hex counts as one key.
            var newGuidMap = new Dictionary<string, PaneConfiguration>(StringComparer.OrdinalIgnoreCase)
            {
                {"{7E10EDE4-FFFB-4352-B97A-2C4B78D8E7D9}", new PaneConfiguration(typeof(ArticleListViewModel)) },
                {"{23C5DE76-BCAF-45C2-BDCD-5811AE22289D}", new PaneConfiguration(typeof(ArticleLevelLazyNavigationPaneViewModel)) },
                {"{87C3571C-3FDA-45B7-BB75-900F41A7DB7E}", new PaneConfiguration(typeof(ArticleSubsListViewModel)) },
            };

            GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping.AddRangeUnique(newGuidMap);
        }
    }
}
