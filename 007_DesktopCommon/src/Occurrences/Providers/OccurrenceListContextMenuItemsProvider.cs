/*
 * Builds the context menu for the occurrence equipment-list tool window from the selection passed
 * in. The selection is copied to a list and wrapped in a ContextMenuItemsProvider together with
 * the module. Commands from the command factory are then appended in a fixed order with
 * separators. Some items depend on the selection's room and product ids, and others on whether an
 * ArchiCAD or Revit connection exists. The switch-article submenu is taken from
 * SwapArticleMenuItemProvider. That provider's enabled state comes from the mediator's current
 * focus and selection, not from the selection argument.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.ContextMenus;
using Desktop.Common.ExistingEquipments;
using Desktop.Common.Files;
using Desktop.Common.Images.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Products.Commands;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services.ExistingEquipments;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Occurrences.Providers
{
    /// <summary>
    /// this context menu item provider is used for creating a context menu in the occurrence
    /// equipmentlist tool window
    /// </summary>
    public class OccurrenceListContextMenuItemsProvider : IOccurrenceListContextMenuItemsProvider
    {
        private readonly Mediator scope;
        /// <summary>
        /// The constructor requires the concrete SwapArticleMenuItemProvider. Only its IsEnabled
        /// and MenuItems members are used, in CreateSwitchArticleSubMenuCommand.
        /// </summary>
        private readonly IMenuItemProvider swapMenuItemProvider;
        private readonly IMoveOccurrencesToEqListCommandFactory moveMoveOccurrencesToCommandFactory;
        private readonly IExistingEquipmentService existingEquipmentService;
        private readonly IPerspectiveModule module;
        private readonly ICommandFactory cmdFactory;


        public OccurrenceListContextMenuItemsProvider(Mediator scope,
                                                      SwapArticleMenuItemProvider swapMenuItemProvider,
                                                      IPerspectiveModule module,
                                                      IMoveOccurrencesToEqListCommandFactory moveMoveOccurrencesToCommandFactory,
                                                      IExistingEquipmentService existingEquipmentService,
                                                      ICommandFactory cmdFactory)
        {
            this.scope = scope;
            this.swapMenuItemProvider = swapMenuItemProvider;
            this.module = module;
            this.moveMoveOccurrencesToCommandFactory = moveMoveOccurrencesToCommandFactory;
            this.existingEquipmentService = existingEquipmentService;
            this.cmdFactory = cmdFactory;
        }

        public IEnumerable<ContextMenuItemViewModel> GetMenuItems(IEnumerable<Occurrence> selection)
        {
            // occurrences
            IList<Occurrence> occurrences = selection.ToList();

            ContextMenuItemsProvider menuItemsProvider = new ContextMenuItemsProvider(occurrences, module);

            // For an empty selection none of the commands are added. The wrapper's menu items are
            // returned as they are.
            if (!occurrences.Any())
            {
                return menuItemsProvider.GetMenuItems();
            }

            // A RoomId of 0 counts as having no room. If even one selected occurrence has no room,
            // "assign room" is placed first. In a mixed selection the move items added further
            // down appear as well.
            if (occurrences.Any(o => o.RoomId == 0))
            {
                menuItemsProvider.Add(this.cmdFactory.Create<AssignRoomToOccurrenceWithoutRoomCommand>()).AddSeparator();
            }

            var createExistingEquipmentCommand = this.cmdFactory.Create<CreateExistingEquipmentCommand>();
            var connectToExistingEquipmentCommand = this.cmdFactory.Create<ConnectToExistingEquipmentCommand>();
            
            // The create and connect commands are grouped into an existing-equipment view model
            // together with the service. The identity lambda hands each command on unchanged.
            ContextMenuItemViewModel[] existingEquipmentMenuItems = new ContextMenuItemViewModel[]
                                                                    {
                                                                        new ContextMenuItemViewModel(createExistingEquipmentCommand.Title,
                                                                                                     createExistingEquipmentCommand),

                                                                        new ContextMenuItemViewModel(connectToExistingEquipmentCommand.Title,
                                                                                                     connectToExistingEquipmentCommand)
                                                                    };

            ExistingEquipmentContextMenuItemViewModel existingEquipmentMenuItemViewModel = new ExistingEquipmentContextMenuItemViewModel(
                this.scope, this.cmdFactory, existingEquipmentMenuItems, existingEquipmentService, iCommand => iCommand);

            menuItemsProvider.AddExistingViewModel(existingEquipmentMenuItemViewModel);

            // These calls chain, so the image, file, room list, RDS, link-files and switch-article
            // entries follow the existing-equipment entry in the order written.
            menuItemsProvider.AddExistingViewModel(new ContextMenuItemViewModel())
                             .Add(this.cmdFactory.Create<AddImageForEntityCommand<Occurrence>>())
                             .Add(this.cmdFactory.Create<AddOccurrenceFileCommand>())
                             .Add(this.cmdFactory.Create<OpenRoomEquipmentListCommand>())
                             .Add(this.cmdFactory.Create<OpenRdsCommand>())
                             .Add(this.cmdFactory.Create<LinkFilesToOccurrencesCommand>())
                             .AddExistingViewModel(this.CreateSwitchArticleSubMenuCommand())
                             .AddSeparator();

            // Opening a product requires every selected occurrence to have a positive ProductId.
            // For example, with three occurrences where one has a null ProductId, this item is
            // omitted. Creating a product is offered in every case.
            if (occurrences.All(o => o.ProductId.HasValue && o.ProductId.Value > 0))
            {
                menuItemsProvider.Add(this.cmdFactory.Create<OpenProductForOccurrenceCommand>());
            }

            menuItemsProvider.Add(this.cmdFactory.Create<CreateProductForOccurrenceCommand>())
                             .AddSeparator()
                             .Add(this.cmdFactory.Create<DeleteOccurrenceCommand>())
                             .Add(this.cmdFactory.Create<SplitOccurrenceCommand>());

            // The move entries need at least one occurrence that already has a room (RoomId not
            // 0). If all selected occurrences lack a room, only the assign-room item from above is
            // offered.
            if (occurrences.Any(o => o.RoomId != 0))
            {
                menuItemsProvider.Add(this.cmdFactory.Create<MoveOccurrencesInSameRoomToRoomCommand>())
                                 .AddExistingViewModel(new MoveOccurrenceToContextMenuViewModel(this.moveMoveOccurrencesToCommandFactory));
            }

            // Both CAD commands are created on every call but are added only while their
            // connection flag is true.
            ShowOccurrenceInArchiCADCommand archiCadCommand = cmdFactory.Create<ShowOccurrenceInArchiCADCommand>();
            if (archiCadCommand.IsConnectedToArchiCAD)
            {
                menuItemsProvider.Add(archiCadCommand);
            }

            ShowOccurrenceInRevitCommand revitCommand = cmdFactory.Create<ShowOccurrenceInRevitCommand>();
            if (revitCommand.IsConnectedToRevit)
            {
                menuItemsProvider.Add(revitCommand);
            }

            return menuItemsProvider.GetMenuItems();
        }

        /// <summary>
        /// Returns a header item with a null command that holds the swap items as its submenu. If
        /// the swap provider is disabled or returns null or no items, the header is disabled and
        /// has no children.
        /// </summary>
        private ContextMenuItemViewModel CreateSwitchArticleSubMenuCommand()
        {
            var switchArticleSubMenu = new ContextMenuItemViewModel(Language.GetLang("LANG_SWITCH_ARTICLE"), null);

            if (this.swapMenuItemProvider.IsEnabled)
            {
                var menuItems = this.swapMenuItemProvider.MenuItems;
                if (menuItems != null && menuItems.Count > 0)
                {
                    switchArticleSubMenu.SubMenuItems = new System.Collections.ObjectModel.ObservableCollection<ContextMenuItemViewModel>();

                    foreach (var item in menuItems)
                    {
                        // Each item is cast to ContextMenuItemViewModel, and the cast throws for
                        // any other type. Items built by SwapArticleMenuItemProvider's
                        // GetSwapMenuItems are all of that type.
                        switchArticleSubMenu.SubMenuItems.Add((ContextMenuItemViewModel)item);
                    }
                }
                else
                {
                    switchArticleSubMenu.IsEnabled = false;
                }
            }
            else
            {
                switchArticleSubMenu.IsEnabled = false;
            }
           
            return switchArticleSubMenu;
        }
    }
}
