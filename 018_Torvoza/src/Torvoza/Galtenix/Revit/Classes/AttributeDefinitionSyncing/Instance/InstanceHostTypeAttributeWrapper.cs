/*
 * Reads an external attribute from the type of the element that hosts a family instance. The
 * host's kind decides how its type is found, and the value is then read from that type through
 * RevitUtils. The definition is passed to the base as read-only, and no setter is overridden here.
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
  public class InstanceHostTypeAttributeWrapper : AbstractCustomAttributeDefinition
  {
    private readonly IExternalAttributeDefinition attribute;


    public InstanceHostTypeAttributeWrapper(IExternalAttributeDefinition attribute) :
      base(
        "host_type_" + attribute.StringId,
        attribute.GroupLabel + ": " + attribute.Label,
        Language.Language.GetLang("LANG_HOST_TYPE"),
        true)
    {
      this.attribute = attribute;
    }
    

    public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
    {
      if (!(fromObject is FamilyInstance) || ((FamilyInstance)fromObject).Host == null)
      {
        return new ElementValue(null, UnitTypes.INVALID);
      }

      var host = ((FamilyInstance) fromObject).Host;
      ElementType symbol;
      // Only family instance, wall and floor hosts are resolved, to Symbol, WallType and
      // FloorType. Any other kind of host yields an invalid value.
      if (host is FamilyInstance)
      {
        symbol = ((FamilyInstance) host).Symbol;
      }
      else if (host is Wall)
      {
        symbol = ((Wall) host).WallType;
      }
      else if (host is Floor)
      {
        symbol = ((Floor) host).FloorType;
      }
      else
      {
        return new ElementValue(null, UnitTypes.INVALID);
      }

      if (symbol == null)
      {
        return new ElementValue(null, UnitTypes.INVALID);
      }

      // The document comes from the hosted instance, not from the host.
      return RevitUtils.GetElementValue(((FamilyInstance)fromObject).Document, symbol, attribute,
        getValueAsRequestType);
    }
  }

}
