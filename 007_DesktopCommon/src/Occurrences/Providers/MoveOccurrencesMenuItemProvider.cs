/*
 * Builds the toolbar menu for moving the selected occurrences. It offers one item that moves them
 * to a room, then a separator and one item per command that the move-to-equipment-list factory
 * returns. The menu is enabled only while occurrences have focus and at least one is selected. The
 * constructor subscribes to selection and focus changes so that this enabled state is
 * re-evaluated. Visibility depends only on the limited equipment permission.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.Occurrences.Providers
{
    /// <summary>
    /// MenuItemProvider that is used to create the Toolbarcommand for moving
    /// occurrences to other EquipmentLists
    /// </summary>
    public class MoveOccurrencesMenuItemProvider : MenuItemProviderBase
    {
        private readonly Mediator scope;
        private readonly HasAtLeastLimitedEquipmentPermission permission;
        private readonly ICommandFactory cmdFactory;
        private readonly IMoveOccurrencesToEqListCommandFactory moveOccurrencesToCommandFactory;

        public MoveOccurrencesMenuItemProvider(Mediator scope,
            HasAtLeastLimitedEquipmentPermission permission,
            ICommandFactory cmdFactory,
            IMoveOccurrencesToEqListCommandFactory moveOccurrencesToCommandFactory)
        {
            this.scope = scope;
            this.permission = permission;
            this.cmdFactory = cmdFactory;
            this.moveOccurrencesToCommandFactory = moveOccurrencesToCommandFactory;

            // Both handlers only re-raise IsEnabledChanged, so anything bound to IsEnabled reads
            // it again after a selection or focus change. Without them a toolbar would keep the
            // state it had when it was first shown.
            this.scope.For<Domain.Occurrence>().Selection.Changed.After += ignore => this.RaiseIsEnabledChanged();
            this.scope.Focus.Changed += e => this.RaiseIsEnabledChanged();
        }

        /// <summary>
        /// Visibility ignores selection and focus, so a user with the permission always sees the
        /// button, even while it is disabled.
        /// </summary>
        public override bool CanBeVisible => this.permission.HasPermission;

        public override bool IsEnabled
        {
            get
            {
                // The focus check comes first. Occurrences that are still selected while another
                // entity type has focus therefore leave the menu disabled.
                if (!(this.scope.Focus.GetFocusedEntityType() == typeof(Domain.Occurrence)))
                {
                    return false;
                }

                return this.scope.For<Domain.Occurrence>().Selection.Get().Any();
            }
        }

        protected override IList<object> GetMenuItems()
        {
            var menuItems = new List<object>();

            // With an empty selection no items are added, and the empty list is returned.
            if (this.scope.For<Domain.Occurrence>().Selection.Get().Any())
            {
                // The room move is always the first entry, whether or not any equipment-list
                // targets exist.
                var moveOccToRoom = this.cmdFactory.Create<MoveOccurrencesInSameRoomToRoomCommand>();
                var moveViewModel = new ContextMenuItemViewModel(Language.GetLang("LANG_MOVE_OCCURRENCE_TO_ROOM"), moveOccToRoom)
                {
                    Icon = "RoomIcon"
                };

                menuItems.Add(moveViewModel);


                // A separator is added only when at least one target command exists, so the room
                // item never ends with a lone separator.
                var list = this.moveOccurrencesToCommandFactory.GetCommands().AsList();
                if (list.Any())
                {
                    menuItems.Add(ContextMenuItemViewModel.Separator);
                }

                foreach (var command in list)
                {
                    // The label joins the translated move text and the command title, as in
                    // "<move-to text>: <Title>". The icon depends on whether the target list type
                    // is a finishes type.
                    menuItems.Add(new ContextMenuItemViewModel($"{Language.GetLang("LANG_MOVE_TO")}: {command.Title}",
                                                               command)
                                  {
                                      Icon = command.TargetEquipmentListType.IsFinishesType
                                          ? "FinishesIcon"
                                          : "EquipmentListIcon"
                                  });
                }
            }

            return menuItems;
        }
    }
}
