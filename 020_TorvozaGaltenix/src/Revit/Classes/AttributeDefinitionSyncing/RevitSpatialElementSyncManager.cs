/*
 * Syncs Revit spatial elements with Galtenix spatial records of a generic item type. Revit
 * SpatialElement objects are wrapped as RevitSpatialElement and passed to the inherited matcher.
 * Saving dispatches on the item's runtime type to a typed persister, and the edit check uses the
 * current project user. Clearing can either keep or include model-name attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
  public class RevitSpatialElementSyncManager<TSpatialDbItem> : RevitSyncManager<RevitSpatialElement, TSpatialDbItem>
    where TSpatialDbItem : IParametricItem, IPermissionCheck
  {
    public RevitSpatialElementSyncManager(IAttributeConfiguration config)
      : this(config, false)
    {
    }

    public RevitSpatialElementSyncManager(IAttributeConfiguration config, bool reloadZones)
      : base(config)
    {
    }

    /// <summary>
    /// A null spatialElements list becomes an empty remote list. The data argument is not used.
    /// </summary>
    public SyncMatchResult<RevitSpatialElement, TSpatialDbItem> SyncMatch(IEnumerable<TSpatialDbItem> galtenixItems, IEnumerable<SpatialElement> spatialElements, IRevitCommandData data,
      bool oneToMany = false)
    {
      IEnumerable<RevitSpatialElement> remoteItems = new List<RevitSpatialElement>();
      if (spatialElements != null)
      {
        remoteItems = spatialElements.Select(elem => new RevitSpatialElement(elem));
      }

      return SyncMatch(galtenixItems, remoteItems, oneToMany);
    }

    public override void ClearValues(TSpatialDbItem galtenixItem)
    {
      // Configured elements whose definition is a ModelNameAttribute are skipped, so the model
      // name survives this clear. ClearAllValues below clears every configured element.
      ClearValues(galtenixItem, Configuration.Elements.Where(e => !(e.ExternalAttributeDefinition is ModelNameAttribute)));
    }


    protected override bool Save(TSpatialDbItem item)
    {
      // Room, RoomLevel and RoomTemplate are tried in that order. Any other type, or null, is not
      // saved, and false is returned.
      var room = item as Room;
      if (room != null)
      {
        var persister = new DbItemPersister<Room>();
        return persister.Save(room);
      }
      var roomLevel = item as RoomLevel;
      if (roomLevel != null)
      {
        var persister = new DbItemPersister<RoomLevel>();
        return persister.Save(roomLevel);
      }
      var roomTemplate = item as RoomTemplate;
      if (roomTemplate != null)
      {
        var persister = new DbItemPersister<RoomTemplate>();
        return persister.Save(roomTemplate);
      }

      return false;
    }

    protected override void CheckIfItemIsEditable(TSpatialDbItem item, string errorMessageIfNot)
    {
      // A read-only item for the current user raises GaltenixException with the given message.
      if (item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
      {
        throw new Frontend.Infrastructure.GaltenixException(errorMessageIfNot);
      }
    }

    public void ClearAllValues(TSpatialDbItem galtenixItem)
    {
      ClearValues(galtenixItem, Configuration.Elements);
    }
  }
}
