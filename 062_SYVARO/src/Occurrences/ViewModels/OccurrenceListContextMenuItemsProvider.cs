/*
 * Builds the right-click menu for the occurrence list from the current selection. A
 * room-occurrence create command is registered first, so it is the only entry when nothing is
 * selected. Otherwise file, room equipment, article swap, product and delete commands follow in
 * groups split by separators. The article swap entry is assembled separately from the injected
 * swap provider, and both returns read the items back from the first provider.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.ContextMenu;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Desktop.Common.Toolbar.Controls;
using SYVARO.Occurrences.Commands;
using System.Collections;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Library;
using Infrastructure.ORM;
using Domain.Services.Component;
using Infrastructure.Data;
using Domain.Services.Systems;
using SYVARO.Products.Commands;
using SYVARO.Files.Commands;
using IProject = Domain.IProject;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Occurrences.ViewModels
{
	public class OccurrenceListContextMenuItemsProvider
	{
		private readonly Mediator scope;
		/// <summary>
		/// Typed as the interface, though the constructor requires the concrete
		/// SwapArticleMenuItemProvider; its IsEnabled and MenuItems decide the swap submenu.
		/// </summary>
		private readonly IMenuItemProvider swapMenuItemProvider;
		private readonly IProject project;
		private readonly ISqlExecuter executer;
		private readonly IFileClassificationService classificationService;

		public OccurrenceListContextMenuItemsProvider(
			Mediator scope,
			SwapArticleMenuItemProvider swapMenuItemProvider,
			IProject project,
			ISqlExecuter executer,
			IFileClassificationService classificationService)
		{
			this.scope = scope;
			this.swapMenuItemProvider = swapMenuItemProvider;
			this.project = project;
			this.executer = executer;
			this.classificationService = classificationService;
		}

		public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Occurrence> selection)
		{
			var provider = new ContextMenuItemsProvider(selection).AddAlways(
				new CreateRoomOccurrenceCommand(scope, project, executer));
			// With an empty selection the method returns here, so the menu holds only the command
			// added above.
			if (!selection.Any())
			{
				return provider.GetMenuItems();
			}

			// One preferences object built from the current project is shared by the add-file and
			// link-files commands.
			var preferences = new FileServicePreferences(ProjectBase.CurrentInstance);

			var builder = provider
				.AddSeparator()
				.Add(new AddOccurrenceFileCommand(scope, preferences, executer, project) { Multiselect = true });

			// The equipment list command gets a callback that calls the RoomManager method by its
			// string name with the room and list type ids; the cast throws when the callback runs
			// if the current project is not a Torvoza.Galtenix.Classes.Project.
			builder.Add(new OpenRoomEquipmentListCommand(scope,
				(roomId, eqListTypeId)
					=>
				{
					((Torvoza.Galtenix.Classes.Project) ProjectBase.CurrentInstance).RoomManager.InvokeMethod("OpenRoomArticleQuantityWindowFromSYVARO", roomId, eqListTypeId);
				}))
				.Add(new LinkFilesToOccurrencesCommand(scope, preferences, classificationService))
				.AddExistingViewModel(CreateSwitchArticleSubMenuCommand())
				.AddSeparator()
				.Add(new CreateProductForOccurrenceCommand(scope, ProjectBase.CurrentInstance.CurrentUser))
				.AddSeparator()
				.Add(new DeleteOccurrenceCommand(scope,
					Language.GetLang("LANG_DELETE_OCCURRENCE"),
					ProjectBase.CurrentInstance.CurrentUser,
					new DeleteComponentService(new SqlExecuter(),
						DbItemMapperManager.GetInstance<Occurrence>()), new DeleteSystemService(new SqlExecuter()),
							new SqlExecuter()));

			return provider.GetMenuItems();
		}

		/// <summary>
		/// Disabled when the swap provider is not enabled. When it is enabled but has no items, the
		/// entry stays enabled with no submenu; otherwise its items are copied into a new
		/// collection.
		/// </summary>
		private ContextMenuItemViewModel CreateSwitchArticleSubMenuCommand()
		{
			var switchArticleCommand = new ContextMenuItemViewModel(Language.GetLang("LANG_SWITCH_ARTICLE"));

			if (swapMenuItemProvider.IsEnabled)
			{
				var itemsProvider = swapMenuItemProvider.MenuItems;

				if (itemsProvider.Count > 0)
				{
					switchArticleCommand.SubMenuItems =
						new ObservableCollection<ContextMenuItemViewModel>();

					foreach (ContextMenuItemViewModel item in itemsProvider)
					{
						switchArticleCommand.SubMenuItems.Add(item);
					}
				}
			}
			else
			{
				switchArticleCommand.IsEnabled = false;
			}

			return switchArticleCommand;
		}
	}
}
