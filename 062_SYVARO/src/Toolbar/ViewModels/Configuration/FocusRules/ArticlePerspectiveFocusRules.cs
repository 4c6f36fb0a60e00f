using System;
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.Classes;
using SYVARO.Articles.ViewModels;
using SYVARO.Files.ViewModels;
using SYVARO.Navigation;
using SYVARO.Occurrences.ViewModels;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.ViewModels;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using SYVARO.Systems.SystemBrowser;
using Desktop.Systems.Lists;
using SubArticle = Domain.SubArticle;

namespace SYVARO.Toolbar.ViewModels.Configuration.FocusRules
{
    using Desktop.Common.Focus;
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// Maps a pair of (selected item type, view model that raised the selection) to the tab that
    /// should gain focus. The same item type can lead to different tabs: an Occurrence from
    /// OccurrenceListViewModel focuses Occurrences, but one from SystemBrowserViewModel focuses
    /// Systems.
    /// </summary>
    public class ArticlePerspectiveFocusRules :
        Dictionary<Tuple<Type, Type>, TabType>,
        IFocusRules
    {
        public ArticlePerspectiveFocusRules()
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each type pair may
            // appear only once.
            this.Add(new Tuple<Type, Type>(typeof(Article), typeof(ArticleListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(SubArticle), typeof(ArticleSubsListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Product), typeof(ProductListViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Article), typeof(SpecificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(Product), typeof(SpecificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ArticleLevel), typeof(ArticleLevelTreeViewModel)), TabType.Articles);
            // These keys are absent from SystemPerspectiveFocusRules, which otherwise repeats this
            // table.
            this.Add(new Tuple<Type, Type>(typeof(ProjectBase), typeof(ArticleLevelTreeViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ClassificationEntry), typeof(ClassificationPaneViewModel)), TabType.Articles);
            this.Add(new Tuple<Type, Type>(typeof(ClassificationType), typeof(ClassificationPaneViewModel)), TabType.Articles);

            this.Add(new Tuple<Type, Type>(typeof(Occurrence), typeof(OccurrenceListViewModel)), TabType.Occurrences);
            this.Add(new Tuple<Type, Type>(typeof(TemplateOccurrence), typeof(TemplateOccurrenceListViewModel)), TabType.Occurrences);

            this.Add(new Tuple<Type, Type>(typeof(Occurrence), typeof(SystemBrowserViewModel)), TabType.Systems);
            this.Add(new Tuple<Type, Type>(typeof(Domain.System), typeof(SystemBrowserViewModel)), TabType.Systems);
            this.Add(new Tuple<Type, Type>(typeof(Domain.System), typeof(SystemListViewModel)), TabType.Systems);

            this.Add(new Tuple<Type, Type>(typeof(File), typeof(FilePanelViewModel)), TabType.Files);

            this.Add(new Tuple<Type, Type>(typeof(PictureInfo), typeof(PicturesViewModel)), TabType.Pictures);
        }
    }
}
