/*
 * Shared base for file commands that holds the lazily resolved generic file service and provides
 * the selection edit check used by the typed add-file commands.
 */
using System;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Files
{
    public abstract class FileCommandBase : DesktopCommand
    {
        private readonly Lazy<IGenericFileService> genericFileService;

        protected FileCommandBase(Mediator scope, Lazy<IGenericFileService> genericFileService)
            : base(scope)
        {
            this.genericFileService = genericFileService;
        }

        protected bool HaveEditableSelection<TEntity>(IUserPermission userPermission) where TEntity : class, ISupportFile
        {   //A selection is only Editable if at least one element exist and all elements are editable
            var items = Scope.For<TEntity>().Selection.Get();
            if (items.Any() == false)
                return false;

            // The service is first resolved here, on the first check. It returns one predicate for
            // TEntity, which is then applied to each item; All stops at the first item that fails.
            var canEditFunc = genericFileService.Value.CanEditFileFunc<TEntity>(userPermission);
            return items.All(a => canEditFunc(a));
        } 
    }
}
