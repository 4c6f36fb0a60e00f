/*
 * Maps pairs of a domain type and a view-model type to the toolbar tab chosen in the article
 * perspective. The constructor fills the dictionary once. Tuple keys compare their Type items by
 * identity, so a subclass or an implementing class does not match an entry made for its base class
 * or interface.
 */
using System;
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.Classes;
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
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;
using IProject = Domain.IProject;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Toolbar.ViewModels.Configuration.FocusRules
{
    using Desktop.Common.Focus;
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// Because the class is a Dictionary, callers can read these entries and can also add or change
    /// them after construction.
    /// </summary>
    public class ArticlePerspectiveFocusRules :
        Dictionary<Tuple<Type, Type>, TabType>,
        IFocusRules
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each (domain, view model)
        /// pair may appear only once. The same domain type may still appear with different view
        /// models.
        /// </summary>
        public ArticlePerspectiveFocusRules()
        {
            this.Add(new Tuple<Type, Type>(typeof(Article), typeof(ArticleListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(SubArticle), typeof(ArticleSubsListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Product), typeof(ProductListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Article), typeof(SpecificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Product), typeof(SpecificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ArticleLevel), typeof(ArticleLevelLazyNavigationPaneViewModel)), TabType.Articles);
            // This key uses the IProject interface type, so only a lookup made with
            // typeof(IProject) itself matches it.
            this.Add(new Tuple<Type, Type>(typeof(IProject), typeof(ArticleLevelLazyNavigationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ClassificationEntry), typeof(ClassificationTabViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ClassificationType), typeof(ClassificationTabViewModel)), TabType.Articles);

            // Occurrence leads to Occurrences with the occurrence list but to Systems with the
            // system browser below, so the view-model half of the key decides the tab.
            this.Add(new Tuple<Type, Type>(typeof(Occurrence), typeof(OccurrenceListViewModel)), TabType.Occurrences);
            this.Add(new Tuple<Type, Type>(typeof(TemplateOccurrence), typeof(TemplateOccurrenceListViewModel)), TabType.Occurrences);

            this.Add(new Tuple<Type, Type>(typeof(Occurrence), typeof(SystemBrowserViewModel)), TabType.Systems);
            this.Add(new Tuple<Type, Type>(typeof(Domain.System), typeof(SystemBrowserViewModel)), TabType.Systems);
            this.Add(new Tuple<Type, Type>(typeof(Domain.System), typeof(SystemListViewModel)), TabType.Systems);

            // Files and images each have one entry, leading to the Files and Pictures tabs.
            this.Add(new Tuple<Type, Type>(typeof(File), typeof(FilePanelViewModel)), TabType.Files);

            this.Add(new Tuple<Type, Type>(typeof(Image), typeof(ImagePaneViewModel)), TabType.Pictures);
        }
    }
}
