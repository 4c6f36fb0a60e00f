/*
 * Deletes items of type T, firing the scope's before and after delete events around the database
 * delete. When no selection is given, it deletes the scope's current selection. It returns false
 * if a before handler vetoes or the persister fails, and fires the after event only on success.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.Commands
{
    public static class DesktopCommandExtensions
    {
        public static bool ErrorHandledDelete<T>(this DesktopCommand command, ISqlExecuter executer, IList<T> selection = null)
            where T : DbParametricItem, new()
        {
            selection = selection ?? command.Scope.For<T>().Selection.Get();

            var beforeDeleteFired = command.Scope.For<T>().Delete.FireBefore(selection);
            if (!beforeDeleteFired)
            {
                return false;
            }

            var persister = new MultiDbItemPersister<T>(DbItemMapperManager.GetInstance<T>(), executer);
            var result = persister.Delete(selection);
            if (result)
            {
                command.Scope.For<T>().Delete.FireAfter(selection);
            }

            return result;
        }
    }
}
