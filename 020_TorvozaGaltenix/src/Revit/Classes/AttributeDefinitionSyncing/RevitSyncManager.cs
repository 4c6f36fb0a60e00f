/*
 * Shared base for the Revit sync managers. It fixes the external application name to "Revit" and
 * passes the configuration and preserved attribute names on to SyncManagerBase; the one-argument
 * constructor preserves none.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Domain;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Desktop;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
  /// <summary>
  /// Remote items must be reference types that implement IRevitExternalItem.
  /// </summary>
  public abstract class RevitSyncManager<TRevitExternalItem, TParametricItem> : SyncManagerBase<TRevitExternalItem, TParametricItem>
    where TRevitExternalItem : class, IRevitExternalItem
    where TParametricItem : IParametricItem
  {

    protected RevitSyncManager(IAttributeConfiguration config, IEnumerable<string> preservedAttributes) : base(config, preservedAttributes)
    {
    }

    protected RevitSyncManager(IAttributeConfiguration config) : this(config, Enumerable.Empty<string>())
    {
    }

    public override string ExternalLinkedApplicationName
    {
      get { return "Revit"; }
    }
  }
}
