/*
 * Concrete sync manager for database parametric items, built on the generic base with no preserved
 * attributes. Each save creates a new persister from the item type's mapper and the SQL executer
 * given to the constructor. Editability is judged by the item's own read-only check against the
 * user permission. The external application name is fixed at construction and feeds the base
 * class's error messages.
 */
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Language = Languages.Language;
using GaltenixException = Frontend.Infrastructure.GaltenixException;

namespace Integration.Desktop
{
    public class SyncManager<TExternalItem, TDbItem> : SyncManagerBase<TExternalItem, TDbItem> where TExternalItem : class, IExternalItem where TDbItem : DbParametricItem, IPermissionCheck, new()
    {
        private readonly IUserPermission permission;
        private readonly ISqlExecuter executer;

        public SyncManager(IAttributeConfiguration config, IUserPermission permission, ISqlExecuter executer, IMessageBoxService messageBoxService, string externalSystemName = "")
            : base(config, messageBoxService)
        {
            this.permission = permission;
            this.executer = executer;
            ExternalLinkedApplicationName = externalSystemName;
        }

        public override string ExternalLinkedApplicationName { get; }

        /// <summary>
        /// Returns the persister's result, which SyncItemData then passes on as its own.
        /// </summary>
        protected override bool Save(TDbItem item)
        {
            return new DbItemPersisterBase<TDbItem>(DbItemMapperManager.GetInstance<TDbItem>(), executer).Save(item);
        }

        protected override void CheckIfItemIsEditable(TDbItem item, string errorMessageIfNot)
        {
            // Read-only is judged against the permission passed to the constructor; the given
            // message is thrown as a GaltenixException.
            if (item.IsReadOnly(this.permission))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }


    }
}
