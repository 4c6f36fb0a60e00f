/*
 * Opens a modal property dialog for an Article paired with a Revit element. Show only queues the
 * work as a one-time plugin task. The task pairs the article with an element type and loads the
 * article provider. It then builds the property control from the provider's groups and definitions
 * and shows the dialog. On save, the linked items are passed to the saver together with the
 * UIApplication. After the dialog closes, an edit event for the article is fired on the mediator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddIns.Frontend.WPF.DisplayablePropertyProviders;
using Autodesk.Revit.UI;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Desktop.Common.Dialogs;
using Domain;
using Frontend.WPF.Dialogs;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.PropertyPanel
{
	internal class ShowArticlePropertyDialog : IShowArticlePropertyDialog
	{
		private readonly Mediator scope;
		private readonly RevitArticleDisplayablePropertiesProvider propertiesProvider;
		private readonly RevitItemDisplayablePropertySaver saver;

		public ShowArticlePropertyDialog(
			Mediator scope,
			RevitArticleDisplayablePropertiesProvider propertiesProvider,
			RevitItemDisplayablePropertySaver saver)
		{
			this.scope = scope;
			this.propertiesProvider = propertiesProvider;
			this.saver = saver;
		}

		public void Show(Article article, IExternalItem externalItem)
		{
			GaltenixRevitPlugin.EnqueueOneTimeTask(ui => ShowArticlePropertyDialogInternal(ui, article, externalItem), EmptyTaskOwner.Instance);
		}

		private void ShowArticlePropertyDialogInternal(UIApplication ui, Article article, IExternalItem externalItem)
		{
			RevitElementType type;
			// An instance is replaced by its element type, so the provider always sees the article
			// paired with a RevitElementType. Any other external item throws an ArgumentException.
			switch (externalItem)
			{
				case RevitInstance instance:
					type = instance.ElementType;
					break;

				case RevitElementType elementType:
					type = elementType;
					break;

				default:
					throw new ArgumentException();
			}

			// Sizing is manual at 700 by 800, and SaveSize is set on the dialog.
			var propertyDialog = new SimplePropertyDialog
			{
				WindowStyle = System.Windows.WindowStyle.SingleBorderWindow,
				WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
				SizeToContent = System.Windows.SizeToContent.Manual,
				SaveSize = true,
				Width = 700,
				Height = 800
			};

			propertiesProvider.Load(LinkedItemBase.Create(type, article));

			var vm = new PropertyControlViewModel(false);
			var groupCollection = propertiesProvider.GetDisplayablePropertiesGroupCollection();
			vm.ElementsGroups =
				new ElementGroupBuilder().GetGroups(groupCollection.Groups);
			vm.Definitions = groupCollection.Definitions.ToList();

			// Definitions that support refreshing get the article as their only item before the
			// provider is loaded into the control.
			vm.Definitions.OfType<IRefreshValueOptions>().ForEach(d => d.RefreshValueOptions(new[] { article }));
			vm.LoadItem(new List<Frontend.Controls.WPF.Property.IDisplayablePropertiesProvider> { propertiesProvider });

			// Both handlers are attached before ShowDialog, which blocks until the dialog closes.
			vm.Saved += eventArgs => OnSaved(eventArgs, ui);

			vm.SaveButtonClicked += () => propertyDialog.Close();

			var vmDialog = new SimplePropertyDialogViewModel(propertyDialog, vm);
			DialogHelper.ShowDialog(propertyDialog, vmDialog);

			// Fired after the dialog returns, whether the user saved or not.
			scope.For<IParametricItem>().Edit.FireAfter(article);
		}

		private void OnSaved(PropertyControlViewModelSaveEventArgs eventArg, UIApplication ui)
		{
			// Only save items that are linked-item providers contribute their linked items; all
			// other items are dropped.
			var linkedItems = eventArg.Items
				.Select(g => new {g, node = g as ILinkedItemDisplayablePropertiesProvider})
				.Where(a => a.node != null)
				.Select(a => a.node.LinkedItem)
				.ToList();
			saver.OnIdleSaved(ui, linkedItems, eventArg);
		}
	}
}
