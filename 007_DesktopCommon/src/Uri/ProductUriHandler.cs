/*
 * Resolves a URI item segment to a single Product by its id and queues the UI steps that
 * optionally run an identity search, open the product list, and select and focus that product.
 * FetchObjects reads one item through the builder. When nothing is found,
 * CreateSearchAndSelectAction writes an error message into the activation event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Products;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Common.Uri
{
    public class ProductUriHandler : UriHandlerBase<Product>
    {
        private readonly DbItemBuilder<Product> builder;
        private readonly ProductMapper mapper;
        private readonly Func<IPerspectiveModule> mainView;

        public override string[] ValidPostSearchActions { get; } = new string[] { };
        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string> { "id" };


        public ProductUriHandler(Func<Mediator> mediator, DbItemBuilder<Product> builder, ProductMapper mapper, ISearchFactory searchFactory,
            Func<IPerspectiveModule> mainView)
            : base(mediator, searchFactory)
        {
            this.builder = builder;
            this.mapper = mapper;
            this.mainView = mainView;
        }

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier,
            UriActivationScope uriScope, bool performSearch = true)
        {
            var product = FetchObjects(identifierType, identifier).FirstOrDefault();
            if (product == null)
            {
                // UriActivationHandler keeps this text instead of its generic invalid-URI message,
                // because ErrorMsg is no longer blank.
                uriScope.ActivationEvent.ErrorMsg = Language.GetLang("LANG_UNABLE_TO_FIND_PRODUCT_FROM_ID") + ": " + identifier;
                return false;
            }

            if (performSearch)
            {
                // Queued before the pane step, so the identity search is published to the Articles
                // perspective before the product is selected.
                uriScope.ActionList.AddLast(() => PerformSearch(ModuleType.Articles, typeof(Product), product.Id));
            }
            uriScope.ActionList.AddLast(() => ShowPaneAndGiveItFocus(product));
            uriScope.SelectedItem = product;

            return true;
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            return false;
        }

        public override IEnumerable<Product> FetchObjects(string identifierType, string identifier)
        {
            var idAttribute = mapper.GetProperty<int>(x => x.Id);
            Product product = null;

            // Exact, case-sensitive match against the mapper's name for the Id column; any other
            // identifier type, or a non-integer value, leaves product null.
            if (identifierType == idAttribute.StringId && identifier.IsInt())
            {
                product = builder.GetItem(identifier);
            }

            // Always yields exactly one element, possibly null, so callers must treat a null first
            // element as not found, as CreateSearchAndSelectAction does.
            yield return product;
        }

        private void ShowPaneAndGiveItFocus(Product product)
        {
            var paneType = typeof(ProductListViewModel);
            mainView().Views.Show(paneType);

            // The mediator is obtained before the deferred call, and selection and focus are set
            // only after the 500 delay, so they act on the pane just shown.
            var mediator = Mediator();
            DispatcherHelper.DelayedExecution(() =>
            {
                mediator.For<Product>().Selection.Set(product);
                mediator.Focus.Set<ProductListViewModel, Product>();
            }, 500);
        }
    }
}
