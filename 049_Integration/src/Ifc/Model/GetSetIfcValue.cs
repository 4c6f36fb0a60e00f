/*
 * Reads and writes attribute values on IFC object definitions by string key, wrapping them in
 * ElementValue and converting numbers between the model's units and a requested unit type through
 * the UnitManager. On read, an IValueStruct is unwrapped to its raw value. A double is then
 * converted from the unit attached to the IFC value if there is one, and otherwise from the object
 * store's default unit for the requested kind. On write, a unit-tagged value is converted into the
 * store's default unit, and area, length and volume results are wrapped in the matching IFC
 * measure. Failed conversions are logged, and the raw value is returned without a unit.
 */
using System;
using Ifc.Base.IfcClasses;
using Infrastructure;
using Infrastructure.Units;
using Integration.Concepts;

namespace Integration.Ifc.Model
{
  public class GetSetIfcValue
  {
    /// <summary>
    /// Shared by every conversion in this class; the methods keep no other state between calls.
    /// </summary>
    private readonly UnitManager unitsManager;

    public GetSetIfcValue(UnitManager unitsManager)
    {
      this.unitsManager = unitsManager;
    }

    public ElementValue GetElementValue(IfcObjectDefinition ifcObject, IExternalAttributeDefinition fromDefinition)
    {
      var wtihId = fromDefinition.StringId;
      return GetElementValue(ifcObject, wtihId);
    }

    public ElementValue GetElementValue(IfcObjectDefinition ifcObject, string stringId)
    {
      // A missing key gives a null value here, so the caller gets an ElementValue holding null
      // rather than an exception.
      var rawValue = ifcObject.GetValueFromKey(stringId)?.Value;
      if (rawValue is IValueStruct realValue)
      {
        rawValue = realValue.GetRawValue();
      }
      return new ElementValue(rawValue);
    }

    public ElementValue GetElementValue(IfcObjectDefinition ifcObject, IExternalAttributeDefinition fromDefinition, UnitTypes getValueAsUnitType)
    {
      var wtihId = fromDefinition.StringId;
      return GetElementValue(ifcObject, getValueAsUnitType, wtihId);
    }

    public ElementValue GetElementValue(IfcObjectDefinition ifcObject, UnitTypes getValueAsUnitType, string stringId)
    {
      var ifcValue = ifcObject.GetValueFromKey(stringId);
      var rawValue = ifcValue?.Value;

      if (rawValue is IValueStruct realValue)
      {
        rawValue = realValue.GetRawValue();
      }

      // Only doubles go through unit handling; strings, integers and other types are returned as
      // read, with no unit.
      if (rawValue is double rawIfcValue)
      {
        // A unit attached to the IFC value takes precedence over the store's default unit.
        if (ifcValue is IIfcValueWithUnit ifcWithUnit && ifcWithUnit.Unit != null)
        {
          return GetElementValueForKnownIfcUnit(rawIfcValue, ifcWithUnit.Unit, getValueAsUnitType);
        }

        // With no attached unit and no requested unit, the value falls through and is returned
        // raw, without a unit type.
        if (getValueAsUnitType != UnitTypes.Undefined)
        {
          //The ifcValue does not return an Ifc unit...
          //Try to get the default unit for the value...
          return GetElementValueInDefaultUnitForRequest(ifcObject, rawIfcValue, getValueAsUnitType);
        }
      }

      return new ElementValue(rawValue);
    }

    public bool SetElementValue(IfcObjectDefinition ifcObject, ElementValue value, IExternalAttributeDefinition toDefinition)
    {
      var wtihId = toDefinition.StringId;
      return SetElementValue(ifcObject, value, wtihId);
    }

    public bool SetElementValue(IfcObjectDefinition ifcObject, ElementValue value, string stringId)
    {
      // A null object reports success without writing anything.
      if (ifcObject == null)
      {
        return true;
      }

      var setValue = value.Value;
      // Conversion is attempted only when the value is non-null, carries a unit type, and that
      // type maps to an IFC unit enum; otherwise the value is stored unchanged.
      if (value.UnitType != UnitTypes.Undefined && value.Value != null && unitsManager.TryGetUnitEnumFromUnit(value.UnitType, out var ifcUnitEnum, out var _))
      {
        //Try to convert...
        var ifcNamedUnit = ifcObject.ObjectStore.DefaultUnits.GetFor(ifcUnitEnum) as IfcNamedUnit;
        var convertVal = Convert.ToDouble(value.Value);
        // If the store has no default unit of this kind or the conversion fails, setValue keeps
        // the original unconverted value.
        if (ifcNamedUnit != null && unitsManager.TryConvert(convertVal, value.UnitType, ifcNamedUnit, out var converted, out var _))
        {
          //Store the IFC type
          switch (ifcUnitEnum)
          {
            case IfcUnitEnum.AREAUNIT:
              setValue = new IfcAreaMeasure(converted);
              break;
            case IfcUnitEnum.LENGTHUNIT:
              setValue = new IfcLengthMeasure(converted);
              break;
            case IfcUnitEnum.VOLUMEUNIT:
              setValue = new IfcVolumeMeasure(converted);
              break;
            // Units other than area, length and volume are stored as a plain double in the store's
            // unit.
            default:
              //Everything else use the raw value
              setValue = converted;
              break;
          }
        }
      }

      // The method always returns true once the value is written.
      ifcObject.SetValueForKey(stringId, setValue);

      return true;
    }

    private ElementValue GetElementValueForKnownIfcUnit(double rawIfcValue, IfcNamedUnit knownIfcUnit, UnitTypes requestUnitType)
    {
      var ifcUnit = knownIfcUnit;

      // Without a requested unit the value stays in the IFC unit, tagged with the matching
      // universal unit type when one is known.
      if (requestUnitType == UnitTypes.Undefined)
      {
        //Get the universal unit type used for the IFC unit...
        if (unitsManager.TryGetUnitTypeForIfcUnit(ifcUnit, out var universalCollectionUnit, out var _))
        {
          return new ElementValue(rawIfcValue, universalCollectionUnit);
        }
        return new ElementValue(rawIfcValue);
      }

      //Request the value in a specific unit type
      if (unitsManager.TryConvert(rawIfcValue, ifcUnit, requestUnitType, out var converted, out var convertError))
      {
        return new ElementValue(converted, requestUnitType);
      }

      Log($"Unable to convert value {rawIfcValue} from {ifcUnit} to requested unit {requestUnitType}. Error: {convertError}");
      return new ElementValue(rawIfcValue);
    }

    /// <summary>
    /// Used when the value carries no unit of its own, so it is assumed to be stored in the store's
    /// default unit. For example, a length request maps to LENGTHUNIT; the store's default length
    /// unit is looked up and the value is converted from it into the requested unit.
    /// </summary>
    private ElementValue GetElementValueInDefaultUnitForRequest(IfcObjectDefinition ifcObject, double rawIfcValue, UnitTypes requestUnitType)
    {
      if (unitsManager.TryGetUnitEnumFromUnit(requestUnitType, out var ifcUnitEnum, out var enumError))
      {
        if (ifcObject.ObjectStore.DefaultUnits.GetFor(ifcUnitEnum) is IfcNamedUnit ifcUnit)
        {
          if (unitsManager.TryConvert(rawIfcValue, ifcUnit, requestUnitType, out var converted, out var convertError))
          {
            return new ElementValue(converted, requestUnitType);
          }
          
          Log($"Unable to convert value {rawIfcValue} from {ifcUnit} to requested unit {requestUnitType}. Error: {convertError}");
        }
        else
        {
          Log($"Unable to get default unit for enum {ifcUnitEnum}");
        }
      }
      else
      {
        Log($"Unable to get unit enum for request type for value {rawIfcValue} from {requestUnitType} Error: {enumError}");
      }

      // Every failure branch above logs and ends here, returning the unconverted number without a
      // unit.
      return new ElementValue(rawIfcValue);
    }

    private void Log(string msg)
    {
      GaltenixLogger.LogConsole<GetSetIfcValue>(msg);
    }
  }
}
