/*
 * Presents several IFC objects as one read-only external item. Ids lists their GlobalIds, Label
 * takes the first object's class name, and GetElementValue merges each object's value for an
 * attribute into one. The single Id, writes and attribute queries throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Edm.IfcClasses;
using Infrastructure.Extensions;

namespace Integration.IFC.Model
{
    public class ManyIfcExternalObjects : IManyExternalItems
    {
        public ManyIfcExternalObjects(IEnumerable<IfcObjectDefinition> ifcObjects)
        {
            IfcObjects = ifcObjects;
            // Deferred, so Ids re-enumerates ifcObjects each time it is read.
            Ids = ifcObjects.Select(i => i.GlobalId.ToString());
        }

        public string Id => throw new NotSupportedException();

        public IEnumerable<string> Ids { get; private set; }

        public IEnumerable<IfcObjectDefinition> IfcObjects { get; private set; }

        public bool IsEditable => false;

        public bool IsKeyParamDefined => true;

        /// <summary>
        /// An empty set gets an empty string as its label.
        /// </summary>
        public string Label => !IfcObjects.Any() ? string.Empty : IfcObjects.First().ClassName;

        public List<IExternalAttributeDefinition> MissingAttributes => throw new NotSupportedException();

        public List<IExternalAttributeDefinition> ReadOnlyAttributes => throw new NotSupportedException();

        public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true)
        {
            throw new NotSupportedException();
        }

        public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
        {
            throw new NotSupportedException();
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            // Nulls are dropped and duplicates merged before counting.
            var values = IfcObjects.Select(x => x.GetAttribute(fromDefinition.StringId))
                .IgnoreNulls()
                .Distinct()
                .ToList();

            // Zero or several distinct values become one comma-joined string: none gives an empty
            // string through DefaultIfEmpty, and 3 and 5 give '3, 5'.
            if (values.Count != 1)
            {
                return new ElementValue(
                    values
                        .Select(Convert.ToString)
                        .DefaultIfEmpty(string.Empty)
                        .Aggregate((res, next) => res + ", " + next));
            }

            // Exactly one distinct value is passed through in its own type, not as text.
            return new ElementValue(values.First());
        }

        public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
        {
            // The request type is ignored.
            return GetElementValue(fromDefinition);
        }

        public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            throw new NotSupportedException();
        }
    }
}
