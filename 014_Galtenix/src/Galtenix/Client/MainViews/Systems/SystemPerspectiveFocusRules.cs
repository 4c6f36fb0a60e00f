/*
 * Maps each pair of item type and view model type to the toolbar tab that the Systems perspective
 * focuses. The class is itself the dictionary, so lookups take a Tuple of the two types and return
 * a TabType. The constructor adds fifteen entries. Article-related items map to the Article tab.
 * Levels, classification entries, occurrences and systems map to System, files to Documents and
 * images to Images.
 */
using System;
using System.Collections.Generic;

using Domain;

using Desktop.Articles.ViewModels;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Files;
using Desktop.Common.Focus;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.Occurrences;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using Desktop.Common.Toolbar.Controls;
using Desktop.Systems.Lists;

namespace Galtenix.Client.MainViews.Systems
{
    /// <summary>
    /// Tuple equality compares both components, so one item type can map to different tabs
    /// depending on the view model. Keys match only the exact Type objects listed here.
    /// </summary>
    internal class SystemPerspectiveFocusRules : Dictionary<Tuple<Type, Type>, TabType>, IFocusRules
    {
        public SystemPerspectiveFocusRules()
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so every pair listed
            // must be distinct or construction fails.
            Add(new Tuple<Type, Type>(
                typeof(Article), typeof(ArticleListViewModel)), TabType.Article);

            Add(new Tuple<Type, Type>(
                typeof(SubArticle), typeof(ArticleSubsListViewModel)), TabType.Article);

            Add(new Tuple<Type, Type>(
                typeof(Product), typeof(ProductListViewModel)), TabType.Article);

            // Article and Product also map through SpecificationPaneViewModel, so both land on the
            // Article tab from either their own list or the specification pane.
            Add(new Tuple<Type, Type>(
                typeof(Article), typeof(SpecificationPaneViewModel)), TabType.Article);

            Add(new Tuple<Type, Type>(
                typeof(Product), typeof(SpecificationPaneViewModel)), TabType.Article);

            Add(new Tuple<Type, Type>(
                typeof(ArticleLevel), typeof(ArticleLevelLazyNavigationPaneViewModel)), TabType.System);

            Add(new Tuple<Type, Type>(
                typeof(ClassificationEntry), typeof(ClassificationTabViewModel)), TabType.System);
            // ComponentsViewModel appears with three item types, ClassificationEntry, Occurrence
            // and Domain.System, and all three map to System.
            Add(new Tuple<Type, Type>(
                typeof(ClassificationEntry), typeof(ComponentsViewModel)), TabType.System);

            Add(new Tuple<Type, Type>(
                typeof(Occurrence), typeof(OccurrenceListViewModel)), TabType.System);

            Add(new Tuple<Type, Type>(
                typeof(TemplateOccurrence), typeof(TemplateOccurrenceListViewModel)), TabType.System);

            Add(new Tuple<Type, Type>(
                typeof(Occurrence), typeof(ComponentsViewModel)), TabType.System);

            // Domain.System is written with its namespace because a bare System would resolve to
            // the System namespace.
            Add(new Tuple<Type, Type>(
                typeof(Domain.System), typeof(ComponentsViewModel)), TabType.System);

            Add(new Tuple<Type, Type>(
                typeof(Domain.System), typeof(SystemListViewModel)), TabType.System);

            // Documents and Images each receive exactly one pair, so other view models showing
            // files or images give no match here.
            Add(new Tuple<Type, Type>(
                typeof(File), typeof(FilePanelViewModel)), TabType.Documents);

            Add(new Tuple<Type, Type>(
                typeof(Image), typeof(ImagePaneViewModel)), TabType.Images);
        }
    }
}
