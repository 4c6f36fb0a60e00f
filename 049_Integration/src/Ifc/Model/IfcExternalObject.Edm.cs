/*
 * Wraps one IFC object from the store as a read-only external item identified by its GlobalId.
 * Values are read by attribute name through GetElementValue, while every write or attribute query
 * throws NotSupportedException and IsEditable is false. Subclasses add the occurrence, room or
 * system roles.
 */
using System;
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Edm.IfcClasses;

namespace Integration.IFC.Model
{
    public abstract class IfcExternalObject : IExternalItemWithExProperties, IEquatable<IfcExternalObject>
    {
        protected IfcExternalObject(IfcObjectDefinition ifcObject)
        {
            IfcObject = ifcObject;
            // The GlobalId text becomes the Id, the same string that Equals compares.
            Id = ifcObject.GlobalId.ToString();
        }

        public string Id { get; }

        public Dictionary<string, IExProperty> AllExProperties => IfcObject.AllExProperties;
        public bool IsEditable => false;

        public bool IsKeyParamDefined => true;

        public string Label => IfcObject.ClassName;
        public List<IExternalAttributeDefinition> MissingAttributes => throw new NotSupportedException();

        public List<IExternalAttributeDefinition> ReadOnlyAttributes => throw new NotSupportedException();

        protected IfcObjectDefinition IfcObject { get; }

        public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true)
        {
            throw new NotSupportedException();
        }

        public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
        {
            throw new NotSupportedException();
        }

        public bool Equals(IfcExternalObject other)
        {
            return (string) IfcObject.GlobalId == (string) other.IfcObject.GlobalId;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an IfcExternalObject falls back to reference equality from
            // object.
            if (obj is IfcExternalObject)
            {
                return Equals((IfcExternalObject) obj);
            }

            return base.Equals(obj);
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            // StringId is the '_ext_' alias that the store select loads the value under, so the
            // attribute is looked up by that alias; no unit is attached.
            return new ElementValue(IfcObject.GetAttribute(fromDefinition.StringId), Infrastructure.Units.UnitTypes.Undefined);
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
        {
            // The request type is ignored; both overloads read the same value.
            return GetElementValue(fromDefinition);
        }

        public override int GetHashCode()
        {
            return IfcObject != null ? IfcObject.GetHashCode() : 0;
        }

        public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            throw new NotSupportedException();
        }
    }
}
