// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): the
// parameters and types of a family document, kept in memory.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB {
    public class FamilyParameter {
        internal FamilyParameter(Definition definition) { Definition = definition; }
        public Definition Definition { get; private set; }
        public StorageType StorageType { get { return Definition.StorageType; } }
    }

    /// <summary>One type of a family: its values of the family parameters.</summary>
    public class FamilyType {
        internal readonly Dictionary<FamilyParameter, object> Values = new Dictionary<FamilyParameter, object>();
        internal FamilyType(string name) { Name = name; }
        public string Name { get; private set; }
        public bool HasValue(FamilyParameter p) { return Values.ContainsKey(p); }
        public string AsString(FamilyParameter p) { return Values.TryGetValue(p, out var v) ? v as string : null; }
        public double? AsDouble(FamilyParameter p) { return Values.TryGetValue(p, out var v) && v is double d ? d : (double?)null; }
        public int? AsInteger(FamilyParameter p) { return Values.TryGetValue(p, out var v) && v is int i ? i : (int?)null; }
        public ElementId AsElementId(FamilyParameter p) { return Values.TryGetValue(p, out var v) ? v as ElementId : null; }
    }

    public class FamilyTypeSet : IEnumerable {
        private readonly List<FamilyType> items;
        internal FamilyTypeSet(IEnumerable<FamilyType> types) { items = types.ToList(); }
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class FamilyManager {
        private readonly Document document;
        private readonly List<FamilyParameter> parameters = new List<FamilyParameter>();
        private readonly List<FamilyType> types = new List<FamilyType>();
        internal FamilyManager(Document document) { this.document = document; }

        public FamilyType CurrentType { get; set; }
        public FamilyTypeSet Types { get { return new FamilyTypeSet(types); } }
        public IList<FamilyParameter> GetParameters() { return parameters.ToList(); }
        public FamilyParameter get_Parameter(string name) { return parameters.FirstOrDefault(p => p.Definition.Name == name); }

        public FamilyType NewType(string name) {
            var t = new FamilyType(name);
            types.Add(t);
            CurrentType = t;
            return t;
        }

        /// <summary>
        /// The isInstance argument is ignored here and no check is made for a name already in use.
        /// The host records whether the parameter belongs to the instance or to the type.
        /// </summary>
        public FamilyParameter AddParameter(ExternalDefinition definition, BuiltInParameterGroup group, bool isInstance) {
            definition.ParameterGroup = group;
            var p = new FamilyParameter(definition);
            parameters.Add(p);
            return p;
        }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance) {
            if (get_Parameter(parameterName) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A family parameter named " + parameterName + " already exists.");
            var p = new FamilyParameter(new InternalDefinition(parameterName, parameterType) { ParameterGroup = parameterGroup });
            parameters.Add(p);
            return p;
        }

        public void Set(FamilyParameter p, string value) { Store(p, value); }
        public void Set(FamilyParameter p, double value) { Store(p, value); }
        public void Set(FamilyParameter p, int value) { Store(p, value); }
        public void Set(FamilyParameter p, ElementId value) { Store(p, value); }

        /// <summary>A number parameter takes its value from text, as the host's own value string.</summary>
        public void SetValueString(FamilyParameter p, string value) {
            // The text is read as a plain number in the current culture, with no unit conversion.
            // The host reads unit-formatted text in the document's display units.
            if (p.StorageType == StorageType.Double && double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var d))
                Store(p, d);
            else if (p.StorageType == StorageType.Integer && int.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out var i))
                Store(p, i);
            else
                throw new Autodesk.Revit.Exceptions.ArgumentException("The value string can't be set to this parameter.");
        }

        private void Store(FamilyParameter p, object value) {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            if (CurrentType == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The family has no current type.");
            // The value is stored without being checked against the parameter's storage type, so a
            // value of any of the four kinds is accepted. The host rejects a value whose kind
            // doesn't match the parameter.
            CurrentType.Values[p] = value;
        }
    }
}
