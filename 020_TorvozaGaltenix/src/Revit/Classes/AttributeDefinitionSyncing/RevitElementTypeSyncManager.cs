/*
 * Links Revit element types to Article records for attribute syncing. Revit ElementType objects
 * are wrapped as RevitElementType and passed to the inherited SyncMatch. Saving sends an Article
 * to a database persister, and the edit check asks the Article whether it is read-only for the
 * current project user.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
  public class RevitElementTypeSyncManager : RevitSyncManager<RevitElementType, Article>
  {
    public RevitElementTypeSyncManager(IAttributeConfiguration config, IEnumerable<string> preservedAttributes) :
      base(config, preservedAttributes)
    {
    }

    public RevitElementTypeSyncManager(IAttributeConfiguration config):this(config,Enumerable.Empty<string>())
    {
    }

    /// <summary>
    /// A null symbols list becomes an empty remote list, so matching still runs against the
    /// Galtenix items. The data argument is not used here.
    /// </summary>
    public SyncMatchResult<RevitElementType, Article> SyncMatch(IEnumerable<Article> galtenixItems,IEnumerable<ElementType> symbols, IRevitCommandData data,
      bool oneToMany = false)
    {
      IEnumerable<RevitElementType> remoteItems = new List<RevitElementType>();
      if (symbols != null)
      {
        remoteItems = symbols.Select(sym => new RevitElementType(sym));
      }
      return SyncMatch(galtenixItems, remoteItems, oneToMany);
    }

    protected override bool Save(Article item)
    {
      // A new persister is created on every call, and its Save result is returned as the success
      // flag.
      var persister = new DbItemPersister<Article>();
      return persister.Save(item);
    }

    protected override void CheckIfItemIsEditable(Article item, string errorMessageIfNot)
    {
      // A read-only item raises GaltenixException with the caller's message rather than returning
      // a flag.
      if (item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser))
      {
        throw new Frontend.Infrastructure.GaltenixException(errorMessageIfNot);
      }
    }
  }
}
