/*
 * Adapts one IFC object definition to the IExternalIfcItem contract. It is identified by its
 * GlobalId string and labelled with its class name. Each read and write builds a new
 * GetSetIfcValue with a new UnitManager, so no conversion state carries over between calls.
 * CommitChanges and ElementHasParam return true without checking anything, because writes go
 * directly onto the wrapped object.
 */
using System;
using System.Collections.Generic;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts;
using Integration.Concepts.Model;
using IExProperty = Ifc.Base.IExProperty;

namespace Integration.Ifc.Model
{
  public abstract class IfcExternalObject : IExternalIfcItem, IEquatable<IfcExternalObject>
  {
    protected IfcExternalObject(IfcObjectDefinition ifcObject)
    {
      IfcObject = ifcObject;
      // The object must be non-null, since its GlobalId is read at once and fixed as the Id.
      Id = ifcObject.GlobalId.ToString();
    }

    public string Id { get; }
    public bool IsEditable => true;
    public bool IsKeyParamDefined => true;
    public string Label => IfcObject.ClassName;
    public IfcObjectDefinition IfcObject { get; }

    public List<IExProperty> GetAllProperties()
    {
      return IfcObject.GetAllProperties();
    }

    public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
    {
      return new GetSetIfcValue(new UnitManager())
        .GetElementValue(IfcObject, fromDefinition);
    }

    public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
    {
      return new GetSetIfcValue(new UnitManager())
        .GetElementValue(IfcObject, fromDefinition, getValueAsRequestType.RequestUnitType);
    }

    /// <summary>
    /// The skip flags are not passed on; the helper writes the value and returns true for a
    /// non-null object.
    /// </summary>
    public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
    {
      return new GetSetIfcValue(new UnitManager())
        .SetElementValue(IfcObject, value, toDefinition);
    }

    public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true)
    {
      return true;
    }

    public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
    {
      return true;
    }

    public bool Equals(IfcExternalObject other)
    {
      // Two wrappers count as equal when their GlobalId strings match, even if they are distinct
      // instances.
      return Id == other?.Id;
    }

    public override bool Equals(object obj)
    {
      if (obj is IfcExternalObject other)
      {
        return Equals(other);
      }

      // Any other type falls back to object reference equality.
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      return IfcObject?.GetHashCode() ?? 0;
    }
  }
}
