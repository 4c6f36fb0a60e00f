/*
 * Specification view model for one or more products, shown inside the specification pane. Load
 * makes sure every product has its Article and creates one field data manager per product. It
 * derives the view filter from those articles and the item ids from the products, and the bound
 * FieldDataBinder then tracks edits. Save and AskToSave both go through DoSave, which passes the
 * binder's product managers to the mediator's edit command.
 */
using Domain;
using Desktop.Common.Managers;
using Infrastructure.Extensions;
using Languages;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Domain.Services.DynGUI;
using Desktop.Common.DynGui;
using Domain.DynGui;
using Frontend.Infrastructure.Notification;
using Frontend.Infrastructure;

namespace Desktop.Common.Specification.ViewModels
{
    public class ProductSpecificationViewModel : DynGuiControlViewModel
    {
        private readonly ObservableCollection<Product> products;
        private readonly Mediator scope;
        private readonly IMessageBoxService messageBoxService;
        private readonly ISqlExecuter sqlExecuter;
        private readonly Func<IProductFieldDataManager> productFieldDataManager;

        public ProductSpecificationViewModel(Mediator scope, IUser user, IEnumerable<Product> products, IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IMessageBoxService messageBoxService, ISqlExecuter sqlExecuter, Func<IProductFieldDataManager> productFieldDataManager) : base(user.ArticleSpecificationFlags)
        {
            this.scope = scope;
            this.messageBoxService = messageBoxService;
            this.products = new ObservableCollection<Product>(products);
            FilterManager = articleLevelInheritedPropertiesManager;
            this.sqlExecuter = sqlExecuter;
            this.productFieldDataManager = productFieldDataManager;
        }
        public IArticleLevelInheritedPropertiesManager FilterManager { get; private set; }

        /// <summary>
        /// True when there are no products or when any product's permission level ranks above Read.
        /// </summary>
        public override bool IsReadOnly => products.Empty() || products.Any(a => a.ProductUserPermission > PermissionLevel.Read);

        /// <summary>
        /// One or two products are joined by their number-and-name texts, three or more by their
        /// numbers only, and the result goes through Truncate with a limit of 40 and "..." as the
        /// suffix.
        /// </summary>
        public override string Label => products.Empty()
                ? Language.GetLang("LANG_NO_SELECTION")
                : string.Join(", ", (products.Count <= 2
                        ? products.Select(a => a.NumberAndName)
                        : products.Select(a => a.Number))).Truncate(40, "...");

        public override void AskToSave()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
                return;
            if (messageBoxService.Confirm(Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_SPESIFICATION") + ":  " + Language.GetLang("LANG_DATA_CHANGED_CAPTION")))
                DoSave();
            // Once past the checks the products are cleared whether or not the user confirmed, so
            // afterwards HasUnsavedChanges is false and IsReadOnly is true.
            products.Clear();
        }

        public override void Load()
        {
            // Only products whose Article is still null are reloaded, with the Article included.
            DbItemBuilder<Product>.CreateInternal(DbItemMapperManager.GetInstance<Product>(), sqlExecuter)
                .Including(x => x.Article)
                .Reload(products.Where(p => p.Article == null).ToList());
            // If any product still has no Article, the three derived properties keep their
            // previous values.
            if (!AllProductsHaveArticle())
                return;
            FieldDataManagers = products.Select(a => (IFieldDataManager)productFieldDataManager()).ToList();
            ViewFilter = GetViewFilter(products.Select(p => p.Article).ToList());
            VOItems = products.Select(p => p.Id).ToList();
        }

        public void LoadProducts(IEnumerable<Product> newProducts)
        {
            products.Clear();
            // AddRangeUnique drops duplicates, and the three derived properties are announced
            // afterwards so bindings pick up the values Load assigned.
            products.AddRangeUnique(newProducts);
            Load();
            Notify<IList<IFieldDataManager>>(() => FieldDataManagers);
            Notify<IViewFilter>(() => ViewFilter);
            Notify<IList<int>>(() => VOItems);
        }
        public override void Save()
        {
            if (!HasUnsavedChanges() || IsReadOnly)
                return;
            DoSave();
        }

        public  bool HasUnsavedChanges()
        {
            return products.Any() && FieldDataBinder != null && FieldDataBinder.HasAnyFieldDataChanged();
        }

        private bool AllProductsHaveArticle()
        {
            return products.All(product => product.Article != null);
        }


        private IViewFilter GetViewFilter(IList<Article> currentArticles)
        {
            // An empty article list yields a null filter without consulting FilterManager.
            return currentArticles.Empty() ? null : FilterManager.GetViewFilter(currentArticles);
        }

        private void DoSave()
        {
            // Only managers of the product kind are saved, and the edit command hands each one to
            // FieldDataBinder.SaveItem. A false result shows a save error.
            var dataManagers = FieldDataBinder.Managers.OfType<IProductFieldDataManager>().ToList();
            if (!scope.For<IProductFieldDataManager>().Edit.Execute(dataManagers, manager => FieldDataBinder.SaveItem(manager), this))
                messageBoxService.Error(Language.GetLang("LANG_SAVING_DYN_GUI_FAILED"));
        }
    }
}
