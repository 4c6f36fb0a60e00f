/*
 * Builds the toolbar and context menu entries for a room template's equipment list. It chooses
 * entries by whether the user may edit this list type and whether the type is a finishes type.
 * Most entries wrap commands exposed by Source, so Source must be assigned before either build
 * method runs. Copy and split entries are created fresh from the command factory on each build,
 * and their Execute is routed through the base class's EnsureDataIsSaved with the LoadFromDatabase
 * option. The Revit entry is added only while its command reports a Revit connection.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Rooms;
using Desktop.Rooms.EquipmentList.Shared;
using Desktop.Rooms.RoomTemplates.Commands;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.EquipmentList.RoomTemplates {
    public class RoomTemplateEquipmentListMenuItemsProvider : EquipmentListMenuItemsProviderBase, IEquipmentListMenuItemsProvider {
       
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly EquipmentListType equipmentListType;
        private readonly IUser user;
        /// <summary>
        /// Fixed to synchronous execution in the constructor and passed to every toolbar button
        /// this provider builds.
        /// </summary>
        private readonly CanExecuteThread canExecuteThread;
       


        public RoomTemplateEquipmentListMenuItemsProvider(Mediator scope, ICommandFactory cmdFactory, EquipmentListType equipmentListType, IUser user) {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.equipmentListType = equipmentListType;
            this.user = user;
    
            canExecuteThread = CanExecuteThread.SynchronousExecution;
        }

        #region props
        /// <summary>
        /// List view model whose commands back most entries; both build methods read it even for
        /// users without edit rights, so it must be set first.
        /// </summary>
        public IEquipmentListViewModel Source { get; set; }
       
        #endregion props

        /// <summary>
        /// Returns a new list on each call, with command objects newly created by the factory, so
        /// entries from an earlier call are not shared.
        /// </summary>
        public IEnumerable<object> BuildToolbarMenu() {
            List<object> menu = new List<object>();

            
            bool canEditEquipmentList = user.CanEditList(equipmentListType);
            // Adding is hidden for finishes lists even when the user may edit, so finishes rows
            // cannot be added from here.
            if (canEditEquipmentList && !equipmentListType.IsFinishesType)
                menu.Add(new ToolbarButtonViewModel(scope,
                    new DesktopCommandWrapper(scope, Language.GetLang("LANG_ADD"), Source.AddCommand),
                    "AddIcon", string.Empty, canExecuteThread) { ToolTip = Language.GetLang("LANG_ADD") + " [a]" });

                // This statement is outside the preceding if, because that if has no braces; the
                // open-article button is added for every user and list type.
                menu.Add(new ToolbarButtonViewModel(scope,
                    new DesktopCommandWrapper(scope, Language.GetLang("LANG_OPEN_ARTICLE"), Source.OpenArticleCommand),
                    "ArticleIcon", string.Empty, canExecuteThread) { ToolTip = Language.GetLang("LANG_OPEN_ARTICLE") + " [SHIFT+ENTER]" });

            
            // Edit, delete, undelete, copy and split entries all depend on edit rights alone, so
            // finishes lists still get them.
            if (canEditEquipmentList) {
                menu.Add(new ToolbarButtonViewModel(scope,
                    new DesktopCommandWrapper(scope, Language.GetLang("LANG_EDIT"), Source.EditOccurrenceCommand),
                    "EditOverlayIcon", string.Empty, canExecuteThread) { ToolTip = Language.GetLang("LANG_EDIT") + " [ENTER]" });

                menu.Add(new ToolbarButtonViewModel(scope,
                    new DesktopCommandWrapper(scope, Language.GetLang("LANG_DELETE"), Source.DeleteSelectedCommand),
                    "DeleteOverlayIcon", string.Empty, canExecuteThread) { ToolTip = Language.GetLang("LANG_DELETE") + " [d]" });

                menu.Add(new ToolbarButtonViewModel(scope,
                    new DesktopCommandWrapper(scope, Language.GetLang("LANG_UNDELETE"), Source.UndeleteSelectedCommand),
                    "UndeleteIcon", string.Empty, canExecuteThread) { ToolTip = Language.GetLang("LANG_UNDELETE") + " [u]" });

                #region copy
                // Each copy command is wrapped in a DelegateCommand whose CanExecute forwards to
                // the command and whose Execute is passed as a callback to EnsureDataIsSaved
                // instead of being called directly.
                var copyFromRoomCommand = cmdFactory.Create<CopyItemsFromRoomTemplateCommand>();
                var copyFromRoomMenuItem
                    = new ContextMenuItemViewModel(copyFromRoomCommand.Title, new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => copyFromRoomCommand.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => copyFromRoomCommand.CanExecute(args))) {
                        Icon = "CopyFromIcon"
                    };

                var copyToRoomCommand = cmdFactory.Create<CopyItemsToRoomTemplateCommand>();
                var copyToRoomMenuItem
                    = new ContextMenuItemViewModel(copyToRoomCommand.Title, new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => copyToRoomCommand.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => copyToRoomCommand.CanExecute(args))) {
                        Icon = "CopyToIcon"
                    };

                var copyToRoomTemplate = cmdFactory.Create<CopyItemsFromRoomToRoomTemplateCommand>();
                var copyToRoomMasterItem
                    = new ContextMenuItemViewModel(copyToRoomTemplate.Title, new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => copyToRoomTemplate.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => copyToRoomTemplate.CanExecute(args))) {
                        Icon = "CopyFromIcon"
                    };

                // The three copy items are grouped under one dropdown button rather than added as
                // separate toolbar buttons.
                menu.Add(
                    new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_COPY"),
                        "CopyIcon",
                        string.Empty, scope,
                        SimpleMenuItemProvider.Create(new[] { copyFromRoomMenuItem, copyToRoomMenuItem, copyToRoomMasterItem }),
                        true, canExecuteThread) { ToolTip = Language.GetLang("LANG_COPY")});
            #endregion copy

            #region split
            // Built inside the edit-rights block, so split appears only for users who may edit the
            // list.
            var splitOccurrenceCommand = cmdFactory.Create<SplitOccurrenceCommand>();
                menu.Add(new ToolbarButtonViewModel(scope,
                    new DesktopCommandWrapper(scope, Language.GetLang("LANG_SPLIT_OCCURRENCE"), new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => splitOccurrenceCommand.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => splitOccurrenceCommand.CanExecute(args))),
                    "SplitIcon", string.Empty, canExecuteThread));

                #endregion split
            }

            #region show sub articles

            // The cast throws InvalidCastException if Source exposes a different command type
            // here; the toggle is added regardless of edit rights.
            menu.Add(new ToggleRefreshableIconToolbarButtonViewModel(scope,
                (ToggleShowHideSubArticlesCommand)Source.ToggleShowHideSubArticlesCommand,
                "SubItemIcon", "SubItemIconBw", canExecuteThread) {
                ToolTip = Language.GetLang("LANG_SHOW_SUB_ARTICLES"),
                Title = Language.GetLang("LANG_SHOW_SUB_ARTICLES")
            });
            #endregion

            #region show in Revit

            // Created on every build so that IsConnectedToRevit is read at build time; a menu
            // built while disconnected will lack the button until it is rebuilt.
            var showOccurenceInRevitCommand = cmdFactory.Create<ShowOccurrenceInRevitCommand>();
            if (showOccurenceInRevitCommand.IsConnectedToRevit)
                menu.Add(new ToolbarButtonViewModel(scope, showOccurenceInRevitCommand, "RevitIcon", string.Empty, canExecuteThread));
            #endregion show in Revit

            return menu;
        }
        /// <summary>
        /// Mirrors the toolbar menu, with a few differences: open article is inside the guard,
        /// delete-all is only offered here, the copy items carry no icons, and the Revit title goes
        /// through the language lookup.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> BuildContextMenu() {
            IList<ContextMenuItemViewModel> menu = new List<ContextMenuItemViewModel>();

            bool canEditEquipmentList = user.CanEditList(equipmentListType);
            if (canEditEquipmentList && !equipmentListType.IsFinishesType)
                menu.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_ADD"), Source.AddCommand) {
                    InputGestureText = "A"
                });
            
            // Unlike the toolbar, which loses this item's guard because of missing braces, here
            // open article is plainly unconditional.
            menu.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_OPEN_ARTICLE"), Source.OpenArticleCommand) { 
                InputGestureText = "SHIFT+ENTER",
            });
            
            if (canEditEquipmentList) {
                menu.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_EDIT"), Source.EditOccurrenceCommand) {
                    InputGestureText = "ENTER",
                }); 

                // A parameterless item is placed between the edit entry and the delete group, and
                // again after undelete.
                menu.Add(new ContextMenuItemViewModel());
                
                menu.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE"), Source.DeleteSelectedCommand) {
                    InputGestureText = "d",
                }); 
                
                // Delete-all appears only in the context menu; the toolbar offers no matching
                // button.
                menu.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE_ALL"), Source.DeleteAllCommand) {
                    InputGestureText = "SHIFT+d",
                });
                
                menu.Add(new ContextMenuItemViewModel(Language.GetLang("LANG_UNDELETE"), Source.UndeleteSelectedCommand) {
                    InputGestureText = "u",
                });
                
                menu.Add(new ContextMenuItemViewModel());

                #region copy
                var copyFromRoomCommand = cmdFactory.Create<CopyItemsFromRoomTemplateCommand>();
                var copyFromRoomMenuItem
                    = new ContextMenuItemViewModel(copyFromRoomCommand.Title, new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => copyFromRoomCommand.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => copyFromRoomCommand.CanExecute(args)));


                var copyToRoomCommand = cmdFactory.Create<CopyItemsToRoomTemplateCommand>();
                var copyToRoomMenuItem
                    = new ContextMenuItemViewModel(copyToRoomCommand.Title, new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => copyToRoomCommand.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => copyToRoomCommand.CanExecute(args)));

                var copyToRoomTemplate = cmdFactory.Create<CopyItemsFromRoomToRoomTemplateCommand>();
                var copyToRoomMasterItem
                    = new ContextMenuItemViewModel(copyToRoomTemplate.Title, new DelegateCommand(args => {
                        EnsureDataIsSaved(Source, () => copyToRoomTemplate.Execute(args), RefreshOptions.LoadFromDatabase);
                    }, args => copyToRoomTemplate.CanExecute(args)));

                // The parent copy item has a do-nothing command, so choosing it runs nothing; the
                // work lives in the three sub items added below.
                var copyMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_COPY"), new DelegateCommand(o => { }));
                copyMenuItem.SubMenuItems = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>();
                copyMenuItem.SubMenuItems.Add(copyFromRoomMenuItem);
                copyMenuItem.SubMenuItems.Add(copyToRoomMenuItem);
                copyMenuItem.SubMenuItems.Add(copyToRoomMasterItem);
                menu.Add(copyMenuItem);
                #endregion copy

                #region split
                var splitOccurrenceCommand = cmdFactory.Create<SplitOccurrenceCommand>();
                menu.Add(new ContextMenuItemViewModel(splitOccurrenceCommand.Title, new DelegateCommand(args => {
                    EnsureDataIsSaved(Source, () => splitOccurrenceCommand.Execute(args), RefreshOptions.LoadFromDatabase);
                }, args => splitOccurrenceCommand.CanExecute(args))));
                #endregion split
            }

            #region show in Revit

            // The title is passed through Language.GetLang here, while the toolbar button takes
            // the command as it is.
            var showOccurenceInRevitCommand = cmdFactory.Create<ShowOccurrenceInRevitCommand>();
            if (showOccurenceInRevitCommand.IsConnectedToRevit)
                menu.Add(new ContextMenuItemViewModel(Language.GetLang(showOccurenceInRevitCommand.Title), showOccurenceInRevitCommand));
            #endregion show in Revit

            return menu;
        }

        /// <summary>
        /// Hands the base class the same entries as the toolbar, copied into a list, so each call
        /// rebuilds the commands.
        /// </summary>
        protected override IList<object> GetMenuItems() {
            return BuildToolbarMenu().AsList();
        }
    }
}
