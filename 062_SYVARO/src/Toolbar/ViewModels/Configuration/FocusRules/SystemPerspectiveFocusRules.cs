/*
 * Maps (domain type, view model type) pairs to the toolbar tab chosen in the system perspective.
 * The entries match the article perspective's rules, except that the IProject navigation-pane
 * entry and the ClassificationType entry are absent. Those two pairs therefore find no tab here.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Focus;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Desktop.Articles.ViewModels;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Files;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.Occurrences;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using SystemBrowserViewModel = Desktop.Systems.Lists.ComponentsViewModel;
using Desktop.Systems.Lists;
using SubArticle = Domain.SubArticle;

namespace SYVARO.Toolbar.ViewModels.Configuration.FocusRules
{
    public class SystemPerspectiveFocusRules :
        Dictionary<Tuple<Type, Type>, TabType>,
        IFocusRules
    {
        /// <summary>
        /// Each key must be unique, or Dictionary.Add throws ArgumentException during construction.
        /// Lookups must use the exact Type objects, not base or interface types.
        /// </summary>
        public SystemPerspectiveFocusRules()
        {
            this.Add(new Tuple<Type, Type>(typeof(Article), typeof(ArticleListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(SubArticle), typeof(ArticleSubsListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Product), typeof(ProductListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Article), typeof(SpecificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Product), typeof(SpecificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ArticleLevel), typeof(ArticleLevelLazyNavigationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ClassificationEntry), typeof(ClassificationTabViewModel)), TabType.Articles);

            // Occurrence leads to Occurrences with the occurrence list but to Systems with the
            // system browser, so the tab depends on both halves of the key.
            this.Add(new Tuple<Type, Type>(typeof(Occurrence), typeof(OccurrenceListViewModel)), TabType.Occurrences);
            this.Add(new Tuple<Type, Type>(typeof(TemplateOccurrence), typeof(TemplateOccurrenceListViewModel)), TabType.Occurrences);

            this.Add(new Tuple<Type, Type>(typeof(Occurrence), typeof(SystemBrowserViewModel)), TabType.Systems);
            this.Add(new Tuple<Type, Type>(typeof(Domain.System), typeof(SystemBrowserViewModel)), TabType.Systems);
            this.Add(new Tuple<Type, Type>(typeof(Domain.System), typeof(SystemListViewModel)), TabType.Systems);

            // Files and images each have one view model and one tab.
            this.Add(new Tuple<Type, Type>(typeof(File), typeof(FilePanelViewModel)), TabType.Files);

            this.Add(new Tuple<Type, Type>(typeof(Image), typeof(ImagePaneViewModel)), TabType.Pictures);
        }
    }
}
