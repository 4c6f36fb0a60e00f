/*
 * Links ArchiCAD items of any external type to Galtenix database items that derive from
 * DbParametricItem. The shared SyncManagerBase logic is configured with an attribute configuration
 * and a message-box service. This class supplies the application name, saving and the
 * edit-permission check.
 */
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
    public class ACSyncManager<TExternalItem, TDbItem> : SyncManagerBase<TExternalItem, TDbItem>
        where TExternalItem : class, IExternalItem
        where TDbItem : DbParametricItem, IPermissionCheck, new()
    {
        public ACSyncManager(IAttributeConfiguration config) : base(config, new MessageBoxService())
        {

        }

        public override string ExternalLinkedApplicationName => "ArchiCAD";

        protected override bool Save(TDbItem item)
        {
            // A new persister is created for every save instead of being injected, so the caller
            // cannot substitute its own.
            var dbItemPersister = new DbItemPersister<TDbItem>();
            return dbItemPersister.Save(item);
        }

        protected override void CheckIfItemIsEditable(TDbItem item, string errorMessageIfNot)
        {
            // The current user is read from the project instance at call time. The base flow is
            // stopped by throwing, not by returning a flag.
            if (item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }
    }
}
