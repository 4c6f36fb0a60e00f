/*
 * Deletes database items for a command in three steps. It announces the deletion so listeners can
 * veto it, deletes through a multi-item persister, and announces completion only on success. If no
 * list is passed, the scope's current selection of T is used.
 */
namespace SYVARO.Commands
{
    using Desktop.Common.Commands;
    using Desktop.Common.Notification;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Persistence;
    using System.Collections.Generic;
    using System.Linq;

    public static class Midafen2CommandExtensions
    {
        public static bool ErrorHandledDelete<T>(this MidafenCommand command, ISqlExecuter executer, IList<T> selection = null)
            where T : DbParametricItem, new()
        {
            if (selection == null)
            {
                // ToList builds a separate list, so the items to delete stay fixed even if the
                // selection changes later.
                selection = command.Scope.For<T>().Selection.Get().ToList();
            }

            // fire event and check if anyone wants to cancel deletion
            var fireEventResult = new OperationInfo();
            // Listeners can set Cancel on the shared OperationInfo; a veto returns false before
            // anything is persisted.
            command.Scope.For<T>().Delete.Before.Fire(selection, fireEventResult);
            if (fireEventResult.Cancel)
            {
                return false;
            }

            // error handled delete persister
            var persister = new MultiDbItemPersister<T>(DbItemMapperManager.GetInstance<T>(), executer);
            if (persister.Delete(selection))
            {
                // The after-delete event fires only when the persister reports success.
                command.Scope.For<T>().Delete.Fire(selection);
                return true;
            }
            else
            {
                return false;   
            }
        }
    }
}
