/*
 * Shows a modal property editor for one article linked to an external ArchiCAD item. The injected
 * linked-article properties provider is reloaded with that pair, and its groups and definitions
 * are copied into a PropertyControlViewModel. Saving routes the linked items of the saved
 * providers to the injected saver. After the dialog closes, an Edit notification for the article
 * is fired through the mediator.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Desktop.Common.Dialogs;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Model;
using Frontend.Infrastructure.Notification;
using System.Windows;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public class ShowArticlePropertyDialog : IShowArticlePropertyDialog
	{
		private readonly Mediator mediator;
		private readonly IDialogHelper dialogHelper;
		private readonly ILinkedItemDisplayablePropertySaver articleSaver;
		private readonly AcLinkedArticleDisplayablePropertiesProvider propertiesProvider;

		public ShowArticlePropertyDialog(Mediator mediator, IDialogHelper dialogHelper, ILinkedItemDisplayablePropertySaver articleSaver, AcLinkedArticleDisplayablePropertiesProvider propertiesProvider)
		{
			this.mediator = mediator;
			this.dialogHelper = dialogHelper;
			this.articleSaver = articleSaver;
			this.propertiesProvider = propertiesProvider;
		}

		public void Show(Article article, IExternalItem externalItem)
		{
			var propertyDialog = new SimplePropertyDialog
			{
				WindowStyle = WindowStyle.SingleBorderWindow,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				SizeToContent = SizeToContent.Manual,
				SaveSize = true,
				Width = 700,
				Height = 800
			};

			// The same provider instance is reused across calls, so each Show reloads it before
			// groups and definitions are read from it.
			this.propertiesProvider.Load(LinkedItemBase.Create(externalItem, article));
			var propertyControlVm = new PropertyControlViewModel(false);

			var displayablePropertiesGroup = this.propertiesProvider.GetDisplayablePropertiesGroupCollection();
			propertyControlVm.ElementsGroups = new ElementGroupBuilder().GetGroups(displayablePropertiesGroup.Groups);
			propertyControlVm.Definitions = displayablePropertiesGroup.Definitions.ToList();
			// Definitions with selectable values rebuild their options from this article alone.
			propertyControlVm.Definitions.OfType<IRefreshValueOptions>().ForEach(d => d.RefreshValueOptions(new[] { article }));

			propertyControlVm.LoadItem(new List<IDisplayablePropertiesProvider> { this.propertiesProvider });
			propertyControlVm.Saved += eventArgs => this.OnSaved(eventArgs);
			// Saved is handled by OnSaved, while the save button only closes the dialog.
			propertyControlVm.SaveButtonClicked += () => propertyDialog.Close();

			var dialogViewModel = new SimplePropertyDialogViewModel(propertyDialog, propertyControlVm);
			this.dialogHelper.ShowModalDialogWithoutFadeBackground(propertyDialog, dialogViewModel);
			// Runs after the modal dialog returns, whether or not anything was saved.
			this.mediator.For<IParametricItem>().Edit.FireAfter(article);
		}

		private void OnSaved(PropertyControlViewModelSaveEventArgs eventArg)
		{
			// Only providers that are ILinkedItemDisplayablePropertiesProvider contribute, because
			// the null check after the as-cast drops the others. The query is deferred, so it is
			// evaluated when the saver enumerates it.
			var linkedItemDisplayablePropertiesProviders = eventArg.Items.Select(g => new
				{
					DisplayablePropertyProvider = g,
					AsILinkDisplayablePropertyProvider = g as ILinkedItemDisplayablePropertiesProvider
				})
				.Where(a => a.AsILinkDisplayablePropertyProvider != null)
				.Select(a => a.AsILinkDisplayablePropertyProvider.LinkedItem);

			this.articleSaver.OnSaveRequested(linkedItemDisplayablePropertiesProviders, eventArg);
		}
	}
}
