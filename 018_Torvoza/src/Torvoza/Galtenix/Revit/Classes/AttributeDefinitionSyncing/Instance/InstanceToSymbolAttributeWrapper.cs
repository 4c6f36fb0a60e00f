/*
 * Presents the attribute of a family instance's type (symbol) as a read-only attribute of the
 * instance itself. The value is read through RevitUtils from the instance's Symbol.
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
  public class InstanceToSymbolAttributeWrapper : AbstractCustomAttributeDefinition
  {
    private readonly IExternalAttributeDefinition attribute;


    /// <summary>
    /// The label stays as given, and the group becomes the localized type prefix followed by the
    /// group label. The symbol_ prefix keeps the id distinct from the plain attribute.
    /// </summary>
    public InstanceToSymbolAttributeWrapper(IExternalAttributeDefinition attribute) :
      base(
        "symbol_" + attribute.StringId,
        attribute.Label,
        Language.Language.GetLang("LANG_TYPE_COLON") + " " + attribute.GroupLabel,
        true)
    {
      this.attribute = attribute;
    }


    public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
    {
      var instance = fromObject as FamilyInstance;
      if (instance == null)
      {
        return new ElementValue(null, UnitTypes.INVALID);
      }
      return RevitUtils.GetElementValue(instance.Document, instance.Symbol, attribute, getValueAsRequestType);
    }
  }

}
