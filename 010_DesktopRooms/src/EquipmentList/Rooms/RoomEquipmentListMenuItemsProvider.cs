/*
 * Builds the right-click menu entries and the toolbar entries for a room's equipment list.
 * BuildContextMenu and GetMenuItems both read commands from the Source view model and create
 * further commands through the command factory. Each time either one runs, it checks the user's
 * edit rights against the list type to decide which entries appear. Commands that change stored
 * data are not bound directly. They are wrapped so that the base class's EnsureDataIsSaved
 * receives Source, the command's action and a RefreshOptions value. Source must be assigned before
 * either method is called.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ExistingEquipments;
using Desktop.Common.Occurrences;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Shared;
using Domain;
using Domain.Services.ExistingEquipments;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.EquipmentList.Rooms
{
    /// <summary>
    /// Serves two consumers: BuildContextMenu feeds the list's context menu, and the GetMenuItems
    /// override feeds the toolbar through the base class. Both methods build the same groups of
    /// actions in roughly the same order, but the two lists differ in some entries.
    /// </summary>
    public class RoomEquipmentListMenuItemsProvider : EquipmentListMenuItemsProviderBase, IEquipmentListMenuItemsProvider, IMenuItemProvider
    {
	    private readonly Mediator scope;
	    private readonly ICommandFactory cmdFactory;
	    private readonly EquipmentListType equipmentListType;
	    /// <summary>
	    /// Used by both outputs: the context menu wraps it in a
	    /// SwapArticleContextMenuItemViewModel, and the toolbar passes it directly as a dropdown's
	    /// item provider.
	    /// </summary>
	    private readonly ISwapArticleMenuItemProvider swapArticleMenuItemProvider;
	    /// <summary>
	    /// Used only by the toolbar's move dropdown. The context menu builds its move entry from
	    /// moveOccurrencesToCommandFactory instead.
	    /// </summary>
	    private readonly MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider;
	    private readonly IMoveOccurrencesToEqListCommandFactory moveOccurrencesToCommandFactory;
	    private readonly IExistingEquipmentService existingEquipmentService;
	    private readonly IUser user;
	    /// <summary>
	    /// Assigned only in the constructor, and only with default(CanExecuteThread). The same
	    /// value is handed to every toolbar button and dropdown, so a change here affects all of
	    /// them together.
	    /// </summary>
	    private readonly CanExecuteThread canExecuteThread;

        public RoomEquipmentListMenuItemsProvider(Mediator scope, 
	        ICommandFactory cmdFactory, 
	        EquipmentListType equipmentListType,
	        ISwapArticleMenuItemProvider swapArticleMenuItemProvider,
	        IMoveOccurrencesToEqListCommandFactory moveOccurrencesToCommandFactory,
	        IExistingEquipmentService existingEquipmentService,
	        MoveOccurrencesMenuItemProvider moveOccurrencesMenuItemProvider,
	        IUser user)
		{
			this.scope = scope;
			this.cmdFactory = cmdFactory;
			this.equipmentListType = equipmentListType;
			this.swapArticleMenuItemProvider = swapArticleMenuItemProvider;
			this.moveOccurrencesMenuItemProvider = moveOccurrencesMenuItemProvider;
			this.moveOccurrencesToCommandFactory = moveOccurrencesToCommandFactory;
			this.existingEquipmentService = existingEquipmentService;
			this.user = user;
			this.canExecuteThread = default(CanExecuteThread);
		}


		public IEquipmentListViewModel Source
		{
			get; set;
		}

		/// <summary>
		/// Returns a new list on each call. Nothing is cached, so permission and connection checks
		/// reflect the state at the moment the menu opens.
		/// </summary>
		public IEnumerable<ContextMenuItemViewModel> BuildContextMenu()
		{
			IList<ContextMenuItemViewModel> menuItems = new List<ContextMenuItemViewModel>();

			// Read once and reused for every edit-dependent group below, so all those groups
			// appear or disappear together.
			bool showEditMenuItems = user.CanEditList(equipmentListType);

			// Add is hidden for finishes-type lists even when the user may edit them. Edit and the
			// later edit groups are not limited this way.
			if (showEditMenuItems && !equipmentListType.IsFinishesType)
			{
				var menuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_ADD"), Source.AddCommand);
				menuItem.InputGestureText = "A";
				menuItems.Add(menuItem);
			}

			var contextMenuItemViewModel = new ContextMenuItemViewModel(Language.GetLang("LANG_OPEN_ARTICLE"), Source.OpenArticleCommand);
			contextMenuItemViewModel.InputGestureText = "SHIFT+ENTER";
			menuItems.Add(contextMenuItemViewModel);

			// The Open Product entry appears only when the concrete Source also implements
			// ICanOpenProduct. Otherwise the menu goes straight from Open Article to the edit
			// entries.
			if (Source is ICanOpenProduct productLink)
			{
				menuItems.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_OPEN_PRODUCT"), productLink.OpenProductCommand));
			}

			if (showEditMenuItems)
			{
				var menuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_EDIT"), Source.EditOccurrenceCommand);
				menuItem.InputGestureText = "ENTER";
				menuItems.Add(menuItem);
			}

			// Both existing-equipment commands are wrapped by GetReloadCommand. The same wrapper
			// is also passed as a function to the parent item, so any commands it builds get the
			// same save-then-reload handling.
			var createEquipmentCmd = cmdFactory.Create<CreateExistingEquipmentCommand>();
			var connectToEquipmentCmd = cmdFactory.Create<ConnectToExistingEquipmentCommand>();
			var children = new[]
			{
				new ContextMenuItemViewModel(createEquipmentCmd.Title, GetReloadCommand(createEquipmentCmd)),
				new ContextMenuItemViewModel(connectToEquipmentCmd.Title, GetReloadCommand(connectToEquipmentCmd))
			};
			menuItems.Add(new ExistingEquipmentContextMenuItemViewModel(scope, cmdFactory, children, existingEquipmentService, iCommand => GetReloadCommand(iCommand)));

			// An entry created with no title or command, placed between the existing-equipment
			// group and the edit group. A second one follows the delete group.
			menuItems.Add(new ContextMenuItemViewModel());

			// Everything in this block needs edit rights. A read-only user sees only open,
			// existing-equipment and CAD entries.
			if (showEditMenuItems)
			{
				{
					var menuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE"), Source.DeleteSelectedCommand);
					menuItem.InputGestureText = "d";
					menuItems.Add(menuItem);
				}
				{
					var menuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE_ALL"), Source.DeleteAllCommand);
					menuItem.InputGestureText = "SHIFT+d";
					menuItems.Add(menuItem);
				}
				{
					var menuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_UNDELETE"), Source.UndeleteSelectedCommand);
					menuItem.InputGestureText = "u";
					menuItems.Add(menuItem);
				}
				menuItems.Add(new ContextMenuItemViewModel());

				// Execution runs through EnsureDataIsSaved with LoadFromDatabase, but CanExecute
				// asks the inner command directly. Enablement therefore never triggers a save.
				var copyFromRoomCommand = cmdFactory.Create<CopyItemsFromRoomCommand>();
				var copyFromRoomMenuItem = new ContextMenuItemViewModel(copyFromRoomCommand.Title, new DelegateCommand(
					args => EnsureDataIsSaved(
						Source, 
						() => copyFromRoomCommand.Execute(args),
						refreshOption: RefreshOptions.LoadFromDatabase),
					args => copyFromRoomCommand.CanExecute(args)));

				var copyToRoomCommand = cmdFactory.Create<CopyItemsToRoomCommand>();
				var copyToRoomMenuItem = new ContextMenuItemViewModel(copyToRoomCommand.Title, new DelegateCommand(
					args => EnsureDataIsSaved(
						Source,
						() => copyToRoomCommand.Execute(args),
						refreshOption: RefreshOptions.LoadFromDatabase),
					args => copyToRoomCommand.CanExecute(args)));

				// The parent Copy entry's command does nothing. Only its two sub-entries perform
				// work.
				var copyMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_COPY"), new DelegateCommand(o => { }));
				copyMenuItem.SubMenuItems = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>();
				copyMenuItem.SubMenuItems.Add(copyFromRoomMenuItem);
				copyMenuItem.SubMenuItems.Add(copyToRoomMenuItem);
				menuItems.Add(copyMenuItem);

				var splitOccurrenceCommand = cmdFactory.Create<SplitOccurrenceCommand>();
				menuItems.Add(new ContextMenuItemViewModel(splitOccurrenceCommand.Title, new DelegateCommand(
					args => EnsureDataIsSaved(
						Source,
						() => splitOccurrenceCommand.Execute(args),
						refreshOption: RefreshOptions.LoadFromDatabase),
					args => splitOccurrenceCommand.CanExecute(args))));

				// The only wrapped command in this menu that refreshes with SelectedItemsInList
				// instead of LoadFromDatabase. The option is passed positionally here, unlike the
				// named argument used elsewhere.
				var moveCommand = cmdFactory.Create<MoveOccurrencesInSameRoomToRoomCommand>();
				menuItems.Add(new ContextMenuItemViewModel(moveCommand.Title, new DelegateCommand(
					args => EnsureDataIsSaved(
						Source,
						() => moveCommand.Execute(args),
						RefreshOptions.SelectedItemsInList),
					args => moveCommand.CanExecute(args))));
				// Builds its move targets from moveOccurrencesToCommandFactory, whereas the
				// toolbar uses moveOccurrencesMenuItemProvider.
				menuItems.Add(new MoveOccurrenceToContextMenuViewModel(moveOccurrencesToCommandFactory));
				menuItems.Add(new SwapArticleContextMenuItemViewModel(scope, swapArticleMenuItemProvider));
			}
			
			// Added regardless of edit rights, and only if the command reports a connection at
			// build time. A connection made later shows up the next time the menu is built.
			var showOccurrenceInArchiCADCommand = cmdFactory.Create<ShowOccurrenceInArchiCADCommand>();
			if (showOccurrenceInArchiCADCommand.IsConnectedToArchiCAD)
			{
				menuItems.Add(new DesktopContextMenuItemViewModel(showOccurrenceInArchiCADCommand));
			}

			var showOccurrenceInRevitCommand = cmdFactory.Create<ShowOccurrenceInRevitCommand>();

			if (showOccurrenceInRevitCommand.IsConnectedToRevit)
			{
				menuItems.Add(new DesktopContextMenuItemViewModel(showOccurrenceInRevitCommand));
			}

			return menuItems;
		}

		/// <summary>
		/// Toolbar counterpart of BuildContextMenu. It has no Delete All button. It adds an
		/// equipment-status dropdown and a sub-articles toggle. The Split button is labelled from
		/// LANG_SPLIT_OCCURRENCE rather than from the command's Title.
		/// </summary>
		protected override IList<object> GetMenuItems()
		{
			IList<object> toolbarItems = new List<object>();

			bool showEditMenuItems = user.CanEditList(equipmentListType);

			if (showEditMenuItems && !equipmentListType.IsFinishesType)
			{
				// Each button wraps its command in a DesktopCommandWrapper. The tooltip is the
				// localized label plus the shortcut in brackets: for example, the text for
				// LANG_ADD followed by " [a]".
				toolbarItems.Add(new ToolbarButtonViewModel(scope, new DesktopCommandWrapper(scope, Language.GetLang("LANG_ADD"), Source.AddCommand),
					"AddIcon", string.Empty, canExecuteThread: canExecuteThread) { ToolTip = Language.GetLang("LANG_ADD") + " [a]" });
			}

			toolbarItems.Add(new ToolbarButtonViewModel(scope, new DesktopCommandWrapper(scope, Language.GetLang("LANG_OPEN_ARTICLE"), Source.OpenArticleCommand),
				"ArticleIcon", string.Empty, canExecuteThread: canExecuteThread) { ToolTip = Language.GetLang("LANG_OPEN_ARTICLE") + " [SHIFT+ENTER]" });
			if (Source is ICanOpenProduct product)
			{
				var openProductCommand = new ToolbarButtonViewModel(scope, new DesktopCommandWrapper(scope, Language.GetLang("LANG_OPEN_PRODUCT"), product.OpenProductCommand),
					"ProductIcon", string.Empty, canExecuteThread: canExecuteThread) { ToolTip = Language.GetLang("LANG_OPEN_PRODUCT") };

				toolbarItems.Add(openProductCommand);
			}

			if (showEditMenuItems)
			{
				toolbarItems.Add(new ToolbarButtonViewModel(scope, new DesktopCommandWrapper(scope, Language.GetLang("LANG_EDIT"), Source.EditOccurrenceCommand),
					"EditOverlayIcon", string.Empty, canExecuteThread: canExecuteThread) { ToolTip = Language.GetLang("LANG_EDIT") + " [ENTER]" });
			}

			// The two existing-equipment entries get icons here because they appear inside a
			// toolbar dropdown. Both are wrapped by GetReloadCommand, as in the context menu.
			var createCmd = cmdFactory.Create<CreateExistingEquipmentCommand>();
			var createCommand = new ContextMenuItemViewModel(createCmd.Title, GetReloadCommand(createCmd))
				{ Icon = "AddIcon" };

			var connectCmd = cmdFactory.Create<ConnectToExistingEquipmentCommand>();
			var connectCommand = new ContextMenuItemViewModel(connectCmd.Title, GetReloadCommand(connectCmd))
				{ Icon = "LinkIcon" };

			// Added whatever the user's edit rights are, matching the context menu's
			// existing-equipment entry.
			toolbarItems.Add(new ToolbarDropdownButtonViewModel(
				Language.GetLang("LANG_EXISTING_EQUIPMENT"),
				"ExistingItemIcon",
				string.Empty,
				scope,
				SimpleMenuItemProvider.Create(new[] {createCommand, connectCommand}),
				true,
				this.canExecuteThread));

			if (showEditMenuItems)
			{

				toolbarItems.Add(new ToolbarButtonViewModel(scope, new DesktopCommandWrapper(scope, Language.GetLang("LANG_DELETE"), Source.DeleteSelectedCommand),
					"DeleteOverlayIcon", string.Empty, canExecuteThread: canExecuteThread) { ToolTip = Language.GetLang("LANG_DELETE") + " [d]" });
				toolbarItems.Add(new ToolbarButtonViewModel(scope, new DesktopCommandWrapper(scope, Language.GetLang("LANG_UNDELETE"), Source.UndeleteSelectedCommand),
					"UndeleteIcon", string.Empty, canExecuteThread: canExecuteThread) { ToolTip = Language.GetLang("LANG_UNDELETE") + " [u]" });

				// The copy-from and copy-to entries use the same save-then-LoadFromDatabase
				// wrapping as the context menu and are grouped under one Copy dropdown.
				var copyFromRoomCommand = cmdFactory.Create<CopyItemsFromRoomCommand>();
				var copyFromRoomMenuItem = new ContextMenuItemViewModel(copyFromRoomCommand.Title, new DelegateCommand(
						args => EnsureDataIsSaved(
							Source,
							() => copyFromRoomCommand.Execute(args),
							refreshOption: RefreshOptions.LoadFromDatabase),
						args => copyFromRoomCommand.CanExecute(args))) 
					{Icon = "CopyFromIcon"};

				var copyToRoomCommand = cmdFactory.Create<CopyItemsToRoomCommand>();
				var copyToRoomMenuItem = new ContextMenuItemViewModel(copyToRoomCommand.Title, new DelegateCommand(
						args => EnsureDataIsSaved(
							Source,
							() => copyToRoomCommand.Execute(args),
							refreshOption: RefreshOptions.LoadFromDatabase),
						args => copyToRoomCommand.CanExecute(args))) 
						{Icon = "CopyToIcon"};

				toolbarItems.Add(new ToolbarDropdownButtonViewModel(
					Language.GetLang("LANG_COPY"),
					"CopyIcon",
					string.Empty,
					scope,
					SimpleMenuItemProvider.Create(new[] { copyFromRoomMenuItem, copyToRoomMenuItem }),
					true,
					this.canExecuteThread) { ToolTip = Language.GetLang("LANG_COPY") });

				// The wrapped DelegateCommand is itself wrapped in a DesktopCommandWrapper so it
				// can be shown as a plain button. Like the other wrapped commands, CanExecute goes
				// straight to the inner command.
				var splitOccurrenceCommand = cmdFactory.Create<SplitOccurrenceCommand>();
				toolbarItems.Add(new ToolbarButtonViewModel(scope,
					new DesktopCommandWrapper(scope, Language.GetLang("LANG_SPLIT_OCCURRENCE"), new DelegateCommand(
						args => EnsureDataIsSaved(
							Source,
							() => splitOccurrenceCommand.Execute(args),
							refreshOption: RefreshOptions.LoadFromDatabase),
						args => splitOccurrenceCommand.CanExecute(args))),
					"SplitIcon",
					string.Empty,
					canExecuteThread: canExecuteThread));

				// Both branches create the same five equipment-status commands with the same
				// icons. Only the dropdown's own icon differs: FinishesIcon for finishes lists,
				// EquipmentListIcon otherwise.
				if (equipmentListType.IsFinishesType)
				{
					toolbarItems.Add(new ToolbarDropdownButtonViewModel(
						Language.GetLang("LANG_EQUIPMENT_STATUS"),
						"FinishesIcon",
						string.Empty,
						scope,
						SimpleMenuItemProvider.Create(new[] {
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateUniqueEquipmentCommand>()) {Icon = "UniqueIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateStandardEquipmentCommand>()) {Icon = "FromTemplateIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateDerivedEquipmentCommand>()) {Icon = "DerivedIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateCopiedEquipmentCommand>()){Icon = "CopyFromIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<DeleteEquipmentCommand>()){Icon = "DeleteOverlayIcon"}}),
						true,
						this.canExecuteThread));
				}
				else
				{
					toolbarItems.Add(new ToolbarDropdownButtonViewModel(
						Language.GetLang("LANG_EQUIPMENT_STATUS"),
						"EquipmentListIcon",
						string.Empty,
						scope,
						SimpleMenuItemProvider.Create(new[] {
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateUniqueEquipmentCommand>()) {Icon = "UniqueIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateStandardEquipmentCommand>()) {Icon = "FromTemplateIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateDerivedEquipmentCommand>()) {Icon = "DerivedIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<CreateCopiedEquipmentCommand>()) {Icon = "CopyFromIcon"},
													  new DesktopContextMenuItemViewModel(cmdFactory.Create<DeleteEquipmentCommand>()) {Icon = "DeleteOverlayIcon"}}),
						true,
						this.canExecuteThread));
				}
				toolbarItems.Add(new ToolbarDropdownButtonViewModel(
					Language.GetLang("LANG_MOVE_OCCURRENCE"),
					"MoveIcon",
					string.Empty,
					scope,
					moveOccurrencesMenuItemProvider,
					true,
					this.canExecuteThread));
				toolbarItems.Add(new ToolbarDropdownButtonViewModel(
					Language.GetLang("LANG_SWITCH_ARTICLE"),
					"SwapIcon",
					string.Empty,
					scope,
					swapArticleMenuItemProvider,
					true,
					this.canExecuteThread));
			}

			// Always added. The hard cast throws InvalidCastException if Source exposes a
			// ToggleShowHideSubArticlesCommand of any other type, so a new Source implementation
			// must supply exactly this command type.
			toolbarItems.Add(new ToggleRefreshableIconToolbarButtonViewModel(scope, (ToggleShowHideSubArticlesCommand)this.Source.ToggleShowHideSubArticlesCommand, "SubItemIcon", "SubItemIconBw", this.canExecuteThread) { ToolTip = Language.GetLang("LANG_SHOW_SUB_ARTICLES"), Title = Language.GetLang("LANG_SHOW_SUB_ARTICLES") });

			// The connection checks work as in the context menu. The commands themselves are
			// passed as the button commands, without the save wrapper.
			var showOccurrenceInArchiCADCommand = cmdFactory.Create<ShowOccurrenceInArchiCADCommand>();
			if (showOccurrenceInArchiCADCommand.IsConnectedToArchiCAD)
			{
				toolbarItems.Add(new ToolbarButtonViewModel(scope, showOccurrenceInArchiCADCommand, "ArchicadIcon", string.Empty, canExecuteThread: this.canExecuteThread));
			}

			var showOccurrenceInRevitCommand = cmdFactory.Create<ShowOccurrenceInRevitCommand>();

			if (showOccurrenceInRevitCommand.IsConnectedToRevit)
			{
				toolbarItems.Add(new ToolbarButtonViewModel(scope, showOccurrenceInRevitCommand, "RevitIcon", string.Empty, canExecuteThread: this.canExecuteThread));
			}

			return toolbarItems;
		}

		/// <summary>
		/// Wraps any ICommand so that executing it goes through EnsureDataIsSaved with Source and
		/// RefreshOptions.LoadFromDatabase. command.CanExecute is passed as a method group, so
		/// enablement queries the inner command directly. Source is read when the command runs, not
		/// when it is wrapped.
		/// </summary>
		private DelegateCommand GetReloadCommand(System.Windows.Input.ICommand command)
		{
			return new DelegateCommand(args => EnsureDataIsSaved(Source, () => command.Execute(args), refreshOption: RefreshOptions.LoadFromDatabase), command.CanExecute);
		}
	}
}
