/*
 * Backs the specification pane for a set of products, each shown through the article it offers.
 * Load first reloads products that lack their Article, then builds one ProductFieldDataManager and
 * one OfferedArticle per product, plus a view filter over those articles. Save runs the scope's
 * product Edit command with DoSaveProduct as the per-item callback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using SYVARO.Managers;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.DynGui;
using Torvoza.Galtenix.Language;
using Article = Domain.Article;

namespace SYVARO.Specification.ViewModels
{
	public class ProductSpecificationViewModel : SpecificationViewModel
	{
		private readonly IList<Product> products;
		private readonly Mediator scope;

		public ProductSpecificationViewModel(Mediator scope, IList<Product> products)
		{
			this.scope = scope;
			this.products = new ObservableCollection<Product>(products);
		}

		/// <summary>
		/// True when there are no products or when any product's ArticleUserPermission ranks above
		/// AccessMode.Read.
		/// </summary>
		public override bool IsReadOnly => products.Empty() || products.Any(a => a.ArticleUserPermission > AccessMode.Read); 

		public override string Label => products.Empty() ? Language.GetLang("LANG_NO_SELECTION") : string.Join(", ", products.Count <= 2 ? products.Select(a => a.NumberAndName) : products.Select(a => a.Number)).Truncate(40, "...");

		public override void AskToSave()
		{
			// Without pending edits nothing is asked and the list is kept; otherwise it prompts,
			// saves on Yes, and then clears the products.
			if (products.Empty() || FieldDataBinder == null || !FieldDataBinder.HasAnyFieldDataChanged())
				return;

			if (MessageBox.Show(Language.GetLang("LANG_DATA_CHANGED_DESC"),
				Language.GetLang("LANG_SPESIFICATION") + ":  " + Language.GetLang("LANG_DATA_CHANGED_CAPTION"),
				MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
				Save();
			products.Clear();
		}

		public override void Save()
		{
			scope.For<Product>().Edit.Execute(products, DoSaveProduct);
		}

		public override void Load()
		{
			// Only products with a null Article are reloaded, and the reload includes their
			// Article.
			DbItemMapperBuilder.Create<Product>()
				.Including(x => x.Article)
				.Reload(products.Where(p => (p.Article == null)).ToList());
			// If any product still lacks an Article, Load stops and leaves the base defaults: an
			// empty manager list, a null filter and an empty VOItems.
			if (!AllProductsHaveArticle())
			    return;
			FieldDataManagers = products.Select(a => new ProductFieldDataManager(Project)).Cast<FieldDataManager>().ToList();
			ViewFilter = GetViewFilter(products.Select(p => p.Article).ToList());
			var setIsEditableIfEditable = products.Select(p =>
			{
				// Wraps the product ID and its article's ID. A missing TenderId becomes 0, and
				// Editable is the inverse of the product's IsReadOnly.
				var dbItem = new OfferedArticle(p.Id, Project, null, new Torvoza.Galtenix.Classes.Article(p.Article.Id, Project))
				{
					TenderId = (p.TenderId ?? 0)
				};
				dbItem.Editable = !p.IsReadOnly;
				return dbItem;
			});

			VOItems = setIsEditableIfEditable.Cast<DBItem>().ToList();
		}

		private bool DoSaveProduct(Product product)
		{
			// First throws if no manager's item ID matches the product ID.
			var fdm = FieldDataBinder.Managers.First(m => m.Item.ID == product.Id);
			return FieldDataBinder.SaveItem(fdm);
		}

	    private bool AllProductsHaveArticle()
	    {
	        return products.All(product => product.Article != null);
	    }

	    private IArticleViewFilter GetViewFilter(IList<Article> currentArticles)
		{
			if (currentArticles.Empty())
				return null;
			var view = FilterManager.GetViewFilter(currentArticles);
			if (view != null && FlagNumbers != null && FlagNumbers.Any())
                view.FilteredFlagNumbers = FlagNumbers;
			return view;
		}
	}
}
