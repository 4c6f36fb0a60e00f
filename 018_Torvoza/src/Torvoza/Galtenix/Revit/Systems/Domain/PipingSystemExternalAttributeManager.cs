/*
 * Describes which Revit elements and parameters a piping system exposes for attribute syncing,
 * through three iterator properties that override SystemExternalAttributeManager. It mirrors the
 * duct manager, with these differences: it lists the system type parameter, uses the general
 * system abbreviation instead of the duct one, and lists comments first. Each enumeration yields
 * new definition objects.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  public class PipingSystemExternalAttributeManager : SystemExternalAttributeManager
  {
    public PipingSystemExternalAttributeManager(IRevitCommandData data) : base(data) { }

    /// <summary>
    /// Limits the manager to OST_PipingSystem elements.
    /// </summary>
    protected override IEnumerable<BuiltInCategory> BuiltInCategories
    {
      get
      {
        yield return BuiltInCategory.OST_PipingSystem;
      }
    }

    /// <summary>
    /// Six instance parameters. All are in identity data except the abbreviation, which is filed
    /// under PG_ELECTRICAL.
    /// </summary>
    protected override IEnumerable<IExternalAttributeDefinition> BuiltInInstanceParameters
    {
      get
      {
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.IFC_GUID, BuiltInParameterGroup.PG_IDENTITY_DATA);
        // The system name is the only definition marked isStorageCustom: false; the rest keep the
        // constructor's default.
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_NAME_PARAM, BuiltInParameterGroup.PG_IDENTITY_DATA, isStorageCustom: false);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_PROJECT_REFERENCE, BuiltInParameterGroup.PG_IDENTITY_DATA);
        // Has no counterpart in the mechanical list.
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_TYPE_PARAM, BuiltInParameterGroup.PG_IDENTITY_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM, BuiltInParameterGroup.PG_ELECTRICAL);
      }
    }

    /// <summary>
    /// Seven type parameters, in the same groups and order as the mechanical manager. Editing one
    /// list does not change the other.
    /// </summary>
    protected override IEnumerable<IExternalAttributeDefinition> BuiltInTypeParameters
    {
      get
      {
        // All of the following Query the "current type"
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.IFC_GROUP, BuiltInParameterGroup.PG_IDENTITY_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_MARK, BuiltInParameterGroup.PG_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MODEL, BuiltInParameterGroup.PG_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameterGroup.PG_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_DESCRIPTION, BuiltInParameterGroup.PG_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_URL, BuiltInParameterGroup.PG_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_DATA);
      }
    }
  }
}
