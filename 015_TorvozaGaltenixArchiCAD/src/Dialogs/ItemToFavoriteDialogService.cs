/*
 * Opens the modal dialog that links galteNix articles to ArchiCAD favorites, and refuses to start
 * unless the user is logged in. A one-entry attribute configuration maps each article's Number
 * property onto a read-only external "favorite_name" attribute, in the direction toward the
 * external application only. That configuration drives an ACSyncManager over favorite items and
 * articles. The sync manager and the injected favorite services (fetch, duplicate, thumbnail,
 * delete) go into the view model, whose LoadedCommand is handed to the window, and the dialog
 * helper's result is returned unchanged.
 */
using AddIns.Frontend.WPF.Panel;
using Desktop.Articles;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Favorites;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using System.Collections.Generic;
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public class ItemToFavoriteDialogService : IItemToFavoriteDialogService
	{
		private readonly ILoginProvider loginProvider;
		private readonly ICanGetFavorites getFavoritesMethod;
		private readonly IDialogHelper dialogHelper;
		private readonly IItemPropertyMapperFactory factory;
		private readonly IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
		private readonly ICanDuplicateFavorite duplicateFavoriteService;
		private readonly ICanGenerateThumbnailForFavorite thumbnailGenerator;
		private readonly ICanDeleteFavorite deleteFavoriteService;

		public ItemToFavoriteDialogService(ILoginProvider loginProvider, ICanGetFavorites getFavoritesMethod, IDialogHelper dialogHelper, IItemPropertyMapperFactory factory, IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory, ICanDuplicateFavorite duplicateFavoriteService, ICanGenerateThumbnailForFavorite thumbnailGenerator, ICanDeleteFavorite deleteFavoriteService)
		{
			this.loginProvider = loginProvider;
			this.getFavoritesMethod = getFavoritesMethod;
			this.dialogHelper = dialogHelper;
			this.factory = factory;
			this.articleColumnBuilderFactory = articleColumnBuilderFactory;
			this.duplicateFavoriteService = duplicateFavoriteService;
			this.thumbnailGenerator = thumbnailGenerator;
			this.deleteFavoriteService = deleteFavoriteService;
		}

		public bool ShowItemToFavoriteDialog()
		{
			// This is checked before anything is built, so a failed login throws AddOnException
			// and no configuration, sync manager or window is created.
			if (!this.loginProvider.EnsureLoggedIn())
			{
				throw new AddOnException("Please login to galteNix in order to be able to open this dialog.");
			}

			// This is the external side of the mapping: the favorite's name attribute, marked
			// ReadOnly and filed under the General group.
			var favoriteNameExtAttr = new ACFavoriteAttributeDefinition(new ExternalParameter
			{
				Description = "Name",
				Group = "General",
				Id = "favorite_name",
				ReadOnly = true
			});

			var articleName = this.factory.Get<Article>().GetProperty(x => x.Number);
			// Pairs the article Number with the favorite name; Direction ToExternalApplication
			// sends values from the article side toward the external application.
			var dummyConfigElement = new DummyConfigurationElement
			{
				GaltenixAttributeDefinition = articleName,
				Direction = AttributeConfigurationElementDirection.ToExternalApplication,
				ExternalAttributeDefinition = favoriteNameExtAttr
			};
			// The number goes over as it is (text to text): the element itself, no converting
			// wrapper (AttributeConfigurationElementWithDefaultConversion is held nowhere).
			var configElements = new List<IAttributeConfigurationElement> { dummyConfigElement };

			var runtimeConfiguration = new RuntimeAttributeConfiguration("Default Items <-> Favorites", configElements);

			// Built on each call from the runtime configuration above, so every opening of the
			// dialog gets a fresh mapping and sync manager.
			var syncManager = new ACSyncManager<ACFavoriteItem, Article>(runtimeConfiguration);

			var viewModel = new ItemToFavoriteLinkViewModel(this.getFavoritesMethod, this.factory, this.articleColumnBuilderFactory, syncManager, this.duplicateFavoriteService, this.thumbnailGenerator, this.deleteFavoriteService);
			var window = new ItemToFavoriteLinkView { LoadedCommand = viewModel.LoadedCommand };

			// The view model is passed separately from the window, and the helper's bool becomes
			// the method's result.
			return this.dialogHelper.ShowModalDialogWithoutFadeBackground(window, viewModel);
		}
	}
}
