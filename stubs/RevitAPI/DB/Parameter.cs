// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): parameters,
// their definitions, shared parameter groups and bindings, as plain in-memory objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB {
    public partial class Parameter {
        private object value;

        internal Parameter(Element element, Definition definition) {
            Element = element;
            Definition = definition;
            Id = definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID
                ? new ElementId(d.BuiltInParameter) : definition.Id;
        }

        public Element Element { get; private set; }
        public Definition Definition { get; private set; }
        public ElementId Id { get; private set; }
        public bool IsReadOnly { get; set; }
        public bool HasValue { get { return value != null; } }
        public StorageType StorageType { get { return Definition.StorageType; } }
        public bool IsShared { get { return Definition is ExternalDefinition; } }
        public Guid GUID {
            get {
                if (!(Definition is ExternalDefinition e))
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is not shared.");
                return e.GUID;
            }
        }

        public string AsString() { return StorageType == StorageType.String ? (string)value : null; }
        public double AsDouble() { return value is double d ? d : 0; }
        public int AsInteger() { return value is int i ? i : 0; }
        public ElementId AsElementId() { return value as ElementId ?? ElementId.InvalidElementId; }

        public string AsValueString() {
            switch (StorageType) {
                // Values are shown as plain numbers in the current culture here, and
                // SetValueString likewise reads only plain numbers. Revit formats and parses with
                // the document's units and unit symbols.
                case StorageType.Double: return HasValue ? AsDouble().ToString(CultureInfo.CurrentCulture) : null;
                case StorageType.Integer: return HasValue ? AsInteger().ToString(CultureInfo.CurrentCulture) : null;
                case StorageType.ElementId:
                    var e = Element.Document.GetElement(AsElementId());
                    return e == null ? null : e.Name;
                default: return AsString();
            }
        }

        public bool Set(string v) { return Store(StorageType.String, v); }
        public bool Set(double v) { return Store(StorageType.Double, v); }
        public bool Set(int v) { return Store(StorageType.Integer, v); }
        public bool Set(ElementId v) { return Store(StorageType.ElementId, v); }

        public bool SetValueString(string text) {
            switch (StorageType) {
                case StorageType.Double:
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var d) && Set(d);
                case StorageType.Integer:
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var i) && Set(i);
                default:
                    return false;
            }
        }

        internal void SetValue(object v) { value = v; }
        internal object Value { get { return value; } }

        private bool Store(StorageType type, object v) {
            if (IsReadOnly)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (type != StorageType)
                return false;
            var document = Element.Document;
            if (document != null && !document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            value = v;
            document?.NoteModified(Element, Id);
            return true;
        }
    }

    public class ParameterSet : IEnumerable {
        private readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> parameters) { items = parameters.ToList(); }
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public abstract partial class Definition {
        private static int nextId = 1000000;

        protected Definition(string name, ParameterType parameterType) {
            Name = name;
            ParameterType = parameterType;
            Id = new ElementId(nextId++);
        }

        public string Name { get; private set; }
        public bool IsValidObject { get { return true; } }
        public ParameterType ParameterType { get; protected set; }
        public BuiltInParameterGroup ParameterGroup { get; set; } = BuiltInParameterGroup.PG_DATA;
        internal ElementId Id { get; private set; }

        internal virtual StorageType StorageType {
            get {
                switch (ParameterType) {
                    case ParameterType.Text:
                        return StorageType.String;
                    case ParameterType.Integer:
                    case ParameterType.YesNo:
                        return StorageType.Integer;
                    case ParameterType.Material:
                        return StorageType.ElementId;
                    default:
                        return StorageType.Double;
                }
            }
        }
    }

    public class InternalDefinition : Definition {
        private readonly StorageType storageType;

        public InternalDefinition(string name, BuiltInParameter builtInParameter, StorageType storageType) : base(name, ParameterType.Text) {
            BuiltInParameter = builtInParameter;
            this.storageType = storageType;
            ParameterType = storageType == StorageType.Double ? ParameterType.Number : storageType == StorageType.Integer ? ParameterType.Integer : ParameterType.Text;
        }

        internal InternalDefinition(string name, ParameterType type) : base(name, type) {
            BuiltInParameter = BuiltInParameter.INVALID;
            storageType = base.StorageType;
        }

        public BuiltInParameter BuiltInParameter { get; private set; }
        internal override StorageType StorageType { get { return storageType; } }
    }

    public class ExternalDefinition : Definition {
        internal ExternalDefinition(string name, ParameterType type, Guid guid, DefinitionGroup owner) : base(name, type) {
            GUID = guid;
            // Visible is always true in this stub, because neither Create overload passes the
            // visibility it is given through. Revit keeps the visibility asked for.
            Visible = true;
        }

        public Guid GUID { get; private set; }
        public bool Visible { get; private set; }
        public string Description { get; set; }
    }

    public class ExternalDefinitionCreationOptions {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) {
            Name = name;
            Type = type;
            Visible = true;
        }

        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public bool Visible { get; set; }
        public Guid GUID { get; set; }
        public string Description { get; set; }
    }

    public class Definitions : IEnumerable<Definition> {
        private readonly List<Definition> items = new List<Definition>();
        private readonly DefinitionGroup owner;
        internal Definitions(DefinitionGroup owner) { this.owner = owner; }

        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public Definition get_Item(string name) { return items.FirstOrDefault(d => d.Name == name); }
        public bool Contains(Definition definition) { return items.Contains(definition); }

        public Definition Create(ExternalDefinitionCreationOptions options) {
            var d = new ExternalDefinition(options.Name, options.Type, options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID, owner) {
                Description = options.Description,
            };
            items.Add(d);
            return d;
        }

        public Definition Create(string name, ParameterType type, bool visible) {
            return Create(new ExternalDefinitionCreationOptions(name, type) { Visible = visible });
        }

        public IEnumerator<Definition> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DefinitionGroup {
        internal DefinitionGroup(string name) {
            Name = name;
            Definitions = new Definitions(this);
        }

        public string Name { get; private set; }
        public Definitions Definitions { get; private set; }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup> {
        private readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public DefinitionGroup get_Item(string name) { return items.FirstOrDefault(g => g.Name == name); }
        public DefinitionGroup Create(string name) { var g = new DefinitionGroup(name); items.Add(g); return g; }
        public IEnumerator<DefinitionGroup> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A shared parameter file, kept in memory for the session.</summary>
    public class DefinitionFile {
        internal DefinitionFile() {
            Groups = new DefinitionGroups();
        }

        public DefinitionGroups Groups { get; private set; }
    }

    public abstract class Binding {
    }

    public abstract class ElementBinding : Binding {
        protected ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding {
        public InstanceBinding() : this(null) { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding {
        public TypeBinding() : this(null) { }
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    public class DefinitionBindingMapIterator {
        private readonly IEnumerator<KeyValuePair<Definition, Binding>> e;
        internal DefinitionBindingMapIterator(IEnumerable<KeyValuePair<Definition, Binding>> items) { e = items.ToList().GetEnumerator(); }
        public bool MoveNext() { return e.MoveNext(); }
        public void Reset() { e.Reset(); }
        public Definition Key { get { return e.Current.Key; } }
        public object Current { get { return e.Current.Value; } }
    }

    public abstract class DefinitionBindingMap : IEnumerable {
        protected readonly Dictionary<Definition, Binding> items = new Dictionary<Definition, Binding>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Contains(Definition key) { return items.ContainsKey(key); }
        public Binding get_Item(Definition key) { return items.TryGetValue(key, out var b) ? b : null; }
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public Binding this[Definition key] { get { return get_Item(key); } }
        public IEnumerator GetEnumerator() { return items.Values.GetEnumerator(); }
        public DefinitionBindingMapIterator ForwardIterator() { return new DefinitionBindingMapIterator(items); }
    }

    /// <summary>The parameter bindings of a document: binding a definition gives every element of
    /// the bound categories (instances, or types for a type binding) that parameter.</summary>
    public class BindingMap : DefinitionBindingMap {
        private readonly Document document;
        internal BindingMap(Document document) { this.document = document; }

        /// <summary>
        /// No open transaction is needed in this stub. Revit treats binding a parameter as a change
        /// to the model.
        /// </summary>
        public bool Insert(Definition key, Binding item) {
            if (items.ContainsKey(key))
                return false;
            return ReInsert(key, item);
        }

        public bool Insert(Definition key, Binding item, BuiltInParameterGroup group) {
            key.ParameterGroup = group;
            return Insert(key, item);
        }

        public bool ReInsert(Definition key, Binding item) {
            items[key] = item;
            if (item is ElementBinding eb) {
                bool types = item is TypeBinding;
                foreach (Element e in document.Elements) {
                    if (e.Category != null && eb.Categories.Contains(e.Category) && (e is ElementType) == types && e.get_Parameter(key) == null)
                        e.AddParameter(key);
                }
            }
            return true;
        }

        public bool ReInsert(Definition key, Binding item, BuiltInParameterGroup group) {
            key.ParameterGroup = group;
            return ReInsert(key, item);
        }

        /// <summary>
        /// Only drops the binding in this stub, so the parameter stays on every element it was
        /// added to. Revit removes the parameter from those elements.
        /// </summary>
        public bool Remove(Definition key) { return items.Remove(key); }
    }
}
