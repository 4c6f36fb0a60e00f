/*
 * Describes which Revit elements and parameters a duct system exposes for attribute syncing,
 * through three iterator properties that override SystemExternalAttributeManager. One property
 * names the category, and the other two list instance-level and type-level built-in parameters,
 * each with a parameter group. The values are produced lazily, so every enumeration creates fresh
 * RevitExternalAttributeDefinition objects.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  public class MechanicalSystemExternalAttributeManager : SystemExternalAttributeManager
  {
    public MechanicalSystemExternalAttributeManager(IRevitCommandData data) : base(data) { }

    /// <summary>
    /// Restricts the manager to OST_DuctSystem elements; piping systems are handled by
    /// PipingSystemExternalAttributeManager.
    /// </summary>
    protected override IEnumerable<BuiltInCategory> BuiltInCategories
    {
      get
      {
        yield return BuiltInCategory.OST_DuctSystem;
      }
    }

    /// <summary>
    /// Five instance parameters: name, comments, IFC GUID and project reference under identity
    /// data, plus the duct-specific system abbreviation.
    /// </summary>
    protected override IEnumerable<IExternalAttributeDefinition> BuiltInInstanceParameters
    {
      get
      {
        // This is the only definition here that passes isStorageCustom: false; the others use the
        // constructor's default.
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_NAME_PARAM, BuiltInParameterGroup.PG_IDENTITY_DATA, isStorageCustom: false);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.IFC_GUID, BuiltInParameterGroup.PG_IDENTITY_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_PROJECT_REFERENCE, BuiltInParameterGroup.PG_IDENTITY_DATA);
        yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_DUCT_SYSTEM_ABBREVIATION_PARAM, BuiltInParameterGroup.PG_ELECTRICAL);
      }
    }

    /// <summary>
    /// Seven type parameters: IFC group under identity data, and mark, model, manufacturer,
    /// description, URL and type mark under PG_DATA. The list is identical to the piping manager's.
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
