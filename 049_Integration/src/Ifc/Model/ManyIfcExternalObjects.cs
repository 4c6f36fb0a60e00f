/*
 * Wraps one or more IFC object definitions as a single read-only item. Its Id joins their
 * GlobalIds with semicolons, and its label is the first object's class name plus a count. A read
 * fetches the value from each object through one shared GetSetIfcValue. It returns the single
 * object's value directly, the common value when all non-null values agree, or else a comma-joined
 * text of the distinct values. Setting values and checking parameters throw NotSupportedException,
 * and properties come from the first object only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.Model;
using IExProperty = Ifc.Base.IExProperty;

namespace Integration.Ifc.Model
{
  public class ManyIfcExternalObjects : IManyExternalItems, IExternalIfcItem
  {
    public ManyIfcExternalObjects(IEnumerable<IfcObjectDefinition> ifcObjects)
    {
      // ToList fixes the set of objects at construction; Ids is a lazy projection over that list
      // and is recomputed each time it is enumerated.
      IfcObjects = ifcObjects.ToList();
      Ids = IfcObjects.Select(i => i.GlobalId.ToString());
    }

    public ManyIfcExternalObjects(IfcObjectDefinition ifcObject)
    {
      IfcObjects = new[] { ifcObject }.ToList();
      Ids = IfcObjects.Select(i => i.GlobalId.ToString());
    }

    public string Id => string.Join(";", Ids);
    public IEnumerable<string> Ids { get; }
    public IEnumerable<IfcObjectDefinition> IfcObjects { get; }
    public bool IsEditable => false;
    public bool IsKeyParamDefined => true;
    public string Label
    {
      get
      {
        // First throws when the collection is empty, so the label needs at least one object.
        var label = IfcObjects.First().ClassName;
        if (IfcObjects.Count() > 1)
        {
          // For example, three objects whose class name is IfcWall give "IfcWall (3)"; a single
          // object gives just its class name.
          label = $"{label} ({ IfcObjects.Count() })";
        }

        return label;
      }
    }
    public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true)
    {
      return true;
    }

    public List<IExProperty> GetAllProperties()
    {
      // Returns null when there are no objects, and only the first object's properties otherwise.
      return IfcObjects.FirstOrDefault()?.GetAllProperties();
    }

    public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
    {
      throw new NotSupportedException();
    }

    public virtual ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
    {
      return GetMultipleElementsValue(fromDefinition.StringId, null);
    }

    public virtual ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
    {
      return GetMultipleElementsValue(fromDefinition.StringId, getValueAsRequestType);
    }

    public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
    {
      throw new NotSupportedException();
    }

    protected ElementValue GetMultipleElementsValue(string fromDefinitionId, IGetElementValueRequestType getValueAsRequestType)
    {
      var getSetHelper = new GetSetIfcValue(new UnitManager());
      // With no request, Undefined is passed, so values come back in their stored units.
      var unitType = getValueAsRequestType?.RequestUnitType ?? Infrastructure.Units.UnitTypes.Undefined;
      if (IfcObjects.Count() == 1)
      {
        // A single object's value is returned as is, null or not, together with its unit.
        return getSetHelper.GetElementValue(IfcObjects.First(), unitType, fromDefinitionId);
      }

      // Null values are dropped before comparison, so objects missing the attribute do not count
      // as disagreeing.
      var vals = IfcObjects.Select(x => getSetHelper.GetElementValue(x, unitType, fromDefinitionId))
        .Where(x => x?.Value != null)
        .ToList();

      // Distinct compares only the raw values with their default equality; units are not compared.
      var values = vals.Select(x => x?.Value).Distinct().ToList();
      if (values.Count != 1)
      {
        //Multiple values...
        return new ElementValue(values.Select(Convert.ToString).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next));
      }

      // All non-null values agree, so the first wrapper is returned with its unit.
      return vals.First();
    }
  }
}
