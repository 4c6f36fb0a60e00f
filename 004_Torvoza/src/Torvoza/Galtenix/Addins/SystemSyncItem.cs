/*
 * Wraps a Domain.System for syncing. Editability comes from the system write right of the given
 * user permission. Saving goes through the injected persister, and the loader reloads the item
 * after a successful first save.
 */
namespace Torvoza.Galtenix.Addins
{
  using System.ComponentModel;
  using Domain;
  using Infrastructure.Data;
  using Infrastructure.ORM;
  using Infrastructure.ORM.Persistence;

  public class SystemSyncItem : DbItemWrapper<Domain.System>
  {
    private readonly IUserPermission userPermission;
    private readonly IDbItemPersister<Domain.System> persister;
    private readonly IDbItemBuilder<Domain.System> loader;

    public SystemSyncItem(Domain.System item, IUserPermission userPermission, IDbItemPersister<Domain.System> persister, IDbItemBuilder<Domain.System> loader)
      : base(item)
    {
      this.userPermission = userPermission;
      this.persister = persister;
      this.loader = loader;
    }

    /// <summary>
    /// Hidden from editors; builds its dependencies itself from the current project's user, a
    /// persister over sqlExecuter, and a mapper-based builder for the project.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public SystemSyncItem(Domain.System item, ISqlExecuter sqlExecuter, IProject project) : base(item)
    {
      userPermission = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser;
      persister = new DbItemPersister<Domain.System>(sqlExecuter);
      loader = new Domain.SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), sqlExecuter, project);
    }

    public override bool IsEditable => userPermission.SystemRights.HasWritePermission();

    public override bool Save()
    {
      // IsNew is read before saving, so the reload decision reflects the item's state before the
      // save call.
      var isNew = Item.IsNew;
      var result = persister.Save(Item);
      // Only a successful save of an item that was new triggers a reload; a failed save or an
      // update of an existing item returns without reloading.
      if (result && isNew)
      {
        loader.Reload(Item);
      }

      return result;
    }
  }
}
