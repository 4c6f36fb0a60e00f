/*
 * Exposes an external attribute on a family instance by reading and writing it on the element that
 * hosts the instance. Both directions cast the object to FamilyInstance, follow its Host, and hand
 * the host to RevitUtils as the target.
 */
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Autodesk.Revit.DB;
using Infrastructure.Units;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
  public class InstanceHostAttributeWrapper : AbstractCustomAttributeDefinition
  {
    private readonly IExternalAttributeDefinition attribute;


    /// <summary>
    /// The host_ prefix keeps the id apart from an instance attribute with the same StringId; a
    /// group label Identity and a label Mark give the label Identity: Mark.
    /// </summary>
    public InstanceHostAttributeWrapper(IExternalAttributeDefinition attribute) :
      base(
        "host_" + attribute.StringId,
        attribute.GroupLabel + ": " + attribute.Label,
        Language.Language.GetLang("LANG_HOST"),
        attribute.IsReadOnly) {

      this.attribute = attribute;
    }


    public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
      var instance = fromObject as FamilyInstance;
      if (instance == null || instance.Host == null) {
        return new ElementValue(null, UnitTypes.INVALID);
      }
      return RevitUtils.GetElementValue(instance.Host.Document, instance.Host, attribute,
        getValueAsRequestType);
    }


    public override bool SetValueTo(object toObject, ElementValue value) {
      var instance = toObject as FamilyInstance;
      if (instance != null && instance.Host != null) {
        return RevitUtils.SetElementValue(instance.Host, value, attribute);
      }
      // Objects that are not family instances, or that have no host, are skipped but still
      // reported as success.
      return true;
    }
  }

}
