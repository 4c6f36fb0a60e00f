/*
 * Registers the article module's services, dialogs, providers and view-model factories with the
 * Ninject kernel. Most are plain interface-to-class bindings. Three providers are limited to the
 * Template perspective, one column filter manager to a single consumer, and two classes are kept
 * as singletons. The Func bindings let consumers ask the kernel for an instance at call time
 * instead of at injection.
 */
using Desktop.Articles.ArticleDialog;
using Desktop.Articles.Dialogs;
using Desktop.Articles.Navigation;
using Desktop.Articles.ProductDialog;
using Desktop.Articles.Reports;
using Desktop.Articles.Uri;
using Desktop.Articles.ViewModels;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Dialogs;
using Desktop.Common.FilterConditions;
using Desktop.Common.LazyTreeViews;
using Desktop.Common.Managers;
using Desktop.Common.Navigation;
using Desktop.Common.Perspective;
using Desktop.Common.Uri;
using Desktop.Common.ViewModels;
using Domain.Services.FilterConditions.Providers;
using Domain.Services.ViewFilters;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Parameters;
using System;

namespace Desktop.Articles.Configuration
{
    public class ArticleNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IArticleLevelInheritedPropertiesManager>().To<ArticleLevelInheritedPropertiesManager>();
            
            // Each call of the injected delegate resolves from the kernel at that moment, so the
            // dialog view model is built when needed rather than when its consumer is constructed.
            Bind<Func<SelectArticleWithSuggestionDialogViewModel>>()
                .ToMethod(context => () => context.Kernel.Get<SelectArticleWithSuggestionDialogViewModel>());

            // This binding and the next two apply only when the WhenInPerspective condition for
            // ModuleType.Template holds.
            Bind<INavigationPaneViewModelProvider>()
                .To<ArticleNavigationPaneViewModelProvider>()
                .WhenInPerspective(ModuleType.Template);

            Bind<INavigationFilterProvider>()
                .To<ArticlePerspectiveNavigationFiltersProvider>()
                .WhenInPerspective(ModuleType.Template);
            
            Bind<IPerspectiveFilterGroupProvider>()
                .To<ArticleFilterGroupProvider>()
                .WhenInPerspective(ModuleType.Template);

            Bind<ISystemReportMenuItemsProvider>()
                .To<SystemReportMenuItemsProvider>();

            Bind<IArticleReportMenuItemProvider>()
                .To<ArticleReportMenuItemProvider>();

			// Bound to itself in singleton scope, so every resolution, including through the
			// factory below, yields the same navigator.
			Bind<OpenArticleDialogNavigator>()
				.To<OpenArticleDialogNavigator>()
				.InSingletonScope();

			Bind<Func<OpenArticleDialogNavigator>>()
                        .ToMethod(context => () => context.Kernel.Get<OpenArticleDialogNavigator>());

            Bind<IArticleListFilterConditionManager>()
                .To<ArticleListFilterConditionManager>();

            // One shared view filter service for the kernel's lifetime.
            Bind<ArticleViewFilterService>().ToSelf().InSingletonScope();
            
            // Only ArticleSubsListViewModel itself receives this empty SubArticle filter manager;
            // other consumers of IColumnFilterManager are not served by this binding.
            Bind<IColumnFilterManager>()
                .To<EmptyColumnFilterManager<Domain.SubArticle>>()
                .WhenInjectedExactlyInto<ArticleSubsListViewModel>();

            Bind<IOpenArticleDialog>().To<OpenDialog>();
            
            Bind<ICommonArticleDialogs>().To<CommonArticleDialogs>();
                
            Bind<IProductDialogStarter>().To<ProductDialogStarter>();
            // The product dialog's tabs; nothing bound it.
            Bind<IProductDialogTabFactory>().To<ProductDialogTabFactory>();

            Bind<IArticleUriHandler>().To<ArticleUriHandler>();
            Bind<IArticleLevelDragAndDropManager>().To<ArticleLevelDragAndDropManager>();
            Bind<IArticleLevelTreeViewModelContextMenuItemsProvider>().To<ArticleLevelTreeViewModelContextMenuItemsProvider>();
            // The delete commands ask for it; nothing bound it.
            Bind<Commands.IResolveChildrenStatusTaskDialogService>().To<Commands.ResolveChildrenStatusTaskDialogService>();
        }
    }
}
