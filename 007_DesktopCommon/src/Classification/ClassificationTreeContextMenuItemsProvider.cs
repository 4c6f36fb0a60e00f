/*
 * Builds the context menu for the classification tree from the current state. Each call creates
 * fresh create and delete commands bound to the shared scope, permission and SQL executer. It asks
 * each command CanExecute with a null parameter and adds a menu item only for a command that can
 * run now. The create item comes before the delete item, and the list is empty when neither
 * applies.
 */
using System.Collections.Generic;
using Desktop.Common.Classification.Commands;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;

namespace Desktop.Common.Classification
{
    public class ClassificationTreeContextMenuItemsProvider : IClassificationTreeContextMenuItemsProvider
    {
        private readonly Mediator scope;
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuterWithParams sqlExecuterWithParams;

        public ClassificationTreeContextMenuItemsProvider(
            Mediator scope,
            IUserPermission userPermission,
            ISqlExecuterWithParams sqlExecuterWithParams)
        {
            this.sqlExecuterWithParams = sqlExecuterWithParams;
            this.userPermission = userPermission;
            this.scope = scope;
        }

        /// <summary>
        /// The provider keeps no reference to the commands it creates; each one lives only in its
        /// menu item.
        /// </summary>
        public IEnumerable<System.Windows.Controls.MenuItem> GetContextMenuItems()
        {
            var classificationItems = new List<System.Windows.Controls.MenuItem>();
            var createClassificationEntryCommand = new CreateClassificationEntryCommand(
                this.scope,
                this.sqlExecuterWithParams,
                this.userPermission);
            // This check runs once, while the menu is built. An item left out here does not appear
            // until GetContextMenuItems is called again.
            if (createClassificationEntryCommand.CanExecute(null))
            {
                classificationItems.AddRange(
                    new[]
                        {
                            new System.Windows.Controls.MenuItem
                                {
                                    Header = Language.GetLang("LANG_NEW_CLASSIFICATION"),
                                    Command = createClassificationEntryCommand
                                }
                        });
            }

            // The delete command takes the permission before the executer, the reverse of the
            // create command's argument order.
            var deleteClassificationEntryCommand = new DeleteClassificationEntryCommand(this.scope, this.userPermission, this.sqlExecuterWithParams);
            if (deleteClassificationEntryCommand.CanExecute(null))
            {
                classificationItems.AddRange(
                    new[]
                        {
                            new System.Windows.Controls.MenuItem
                                {
                                    Header = Language.GetLang("LANG_DELETE_CLASSIFICATION"),
                                    Command = deleteClassificationEntryCommand
                                }
                        });
            }

            return classificationItems;
        }
    }
}
