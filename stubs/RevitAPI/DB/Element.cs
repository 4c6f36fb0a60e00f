// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): elements
// as plain in-memory objects that a Document holds, each with its own parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public partial class Element : IDisposable {
        private readonly List<Parameter> parameters = new List<Parameter>();
        private string name;

        public Element(Document document) {
            Document = document;
            // A fresh GUID string that callers can also overwrite, whereas Revit's UniqueId is
            // read-only and is built from more than a bare GUID.
            UniqueId = Guid.NewGuid().ToString();
            if (document != null)
                document.Add(this);
        }

        public Document Document { get; private set; }
        public ElementId Id { get; internal set; }
        public string UniqueId { get; set; }
        /// <summary>
        /// Any element accepts a new name in this stub, whereas Revit throws for elements that
        /// cannot be renamed.
        /// </summary>
        public virtual string Name { get { return name ?? string.Empty; } set { name = value; } }
        /// <summary>
        /// Category is settable in this stub, whereas it is read-only on a Revit element.
        /// </summary>
        public Category Category { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        // The model group the element belongs to (InvalidElementId when in none).
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
        public bool IsValidObject { get { return Document != null && Document.Contains(this); } }
        public BoundingBoxXYZ BoundingBox { get; set; }

        public ParameterSet Parameters { get { return new ParameterSet(parameters); } }

        /// <summary>Adds a parameter to this element (how the in-memory model is filled).</summary>
        public Parameter AddParameter(Definition definition, object value = null, bool isReadOnly = false) {
            var p = new Parameter(this, definition) { IsReadOnly = isReadOnly };
            parameters.Add(p);
            if (value != null)
                p.SetValue(value);
            return p;
        }

        public Parameter AddParameter(BuiltInParameter builtIn, StorageType storageType, object value = null, bool isReadOnly = false) {
            return AddParameter(new InternalDefinition(builtIn.ToString(), builtIn, storageType), value, isReadOnly);
        }

        public Parameter get_Parameter(BuiltInParameter builtIn) {
            return parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == builtIn);
        }

        public Parameter get_Parameter(Guid guid) {
            return parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid);
        }

        public Parameter get_Parameter(Definition definition) {
            return parameters.FirstOrDefault(p => p.Definition == definition) ??
                   parameters.FirstOrDefault(p => p.Definition.Name == definition.Name);
        }

        public Parameter LookupParameter(string name) {
            return parameters.FirstOrDefault(p => p.Definition.Name == name);
        }

        public IList<Parameter> GetParameters(string name) {
            return parameters.Where(p => p.Definition.Name == name).ToList();
        }

        public ElementId GetTypeId() { return TypeId; }

        public IList<Parameter> GetOrderedParameters() { return parameters.ToList(); }

        public static void ChangeTypeId(Document document, ICollection<ElementId> ids, ElementId typeId) {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            foreach (var id in ids)
                document.GetElement(id).TypeId = typeId;
        }

        /// <summary>
        /// The view argument is ignored in this stub, so every view gets the same box, whereas
        /// Revit can give a view-specific box.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) { return BoundingBox; }

        /// <summary>
        /// The options are ignored and nothing is built from the element in this stub, whereas
        /// Revit returns the element's real geometry.
        /// </summary>
        public GeometryElement get_Geometry(Options options) { return new GeometryElement(); }

        public void Dispose() { }

        public override bool Equals(object obj) { return obj is Element e && e.Id == Id && e.Document == Document; }
        public override int GetHashCode() { return Id == null ? 0 : Id.GetHashCode(); }
    }

    public class ElementType : Element {
        public ElementType(Document document) : base(document) { }
        public string FamilyName { get; set; }

        /// <summary>No preview images are rendered here.</summary>
        public virtual System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) { return null; }
    }

    public class Instance : Element {
        public Instance(Document document) : base(document) { }
        public Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTransform() { return Transform; }
    }

    public partial class Category {
        private static readonly Dictionary<BuiltInCategory, Category> builtIns = new Dictionary<BuiltInCategory, Category>();

        public Category(ElementId id, string name) {
            Id = id;
            Name = name;
            SubCategories = new CategoryNameMap();
        }

        public ElementId Id { get; private set; }
        public string Name { get; set; }
        public Category Parent { get; set; }
        public CategoryNameMap SubCategories { get; private set; }
        /// <summary>
        /// Defaults to true for every category in this stub, whereas in Revit only some categories
        /// allow bound parameters.
        /// </summary>
        public bool AllowsBoundParameters { get; set; } = true;
        public CategoryType CategoryType { get; set; } = CategoryType.Model;
        public bool HasMaterialQuantities { get; set; }

        public static Category GetCategory(Document document, BuiltInCategory builtIn) {
            return document.Settings.Categories.get_Item(builtIn);
        }

        public static Category GetCategory(Document document, ElementId id) {
            return document.Settings.Categories.Cast<Category>().FirstOrDefault(c => c.Id == id);
        }

        public override bool Equals(object obj) { return obj is Category c && c.Id == Id; }
        public override int GetHashCode() { return Id.GetHashCode(); }
    }

    public enum CategoryType {
        Model,
    }

    public class CategoryNameMap : System.Collections.IEnumerable {
        private readonly Dictionary<string, Category> items = new Dictionary<string, Category>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public void Insert(string key, Category item) { items[key] = item; }
        public bool Contains(string key) { return items.ContainsKey(key); }
        public Category get_Item(string key) { return items.TryGetValue(key, out var c) ? c : null; }
        public System.Collections.IEnumerator GetEnumerator() { return items.Values.GetEnumerator(); }
    }

    /// <summary>The categories of a document, made on first use for each built-in category.</summary>
    public class Categories : CategoryNameMap {
        private readonly Dictionary<BuiltInCategory, Category> builtIn = new Dictionary<BuiltInCategory, Category>();

        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public Category this[BuiltInCategory category] { get { return get_Item(category); } }

        public Category get_Item(BuiltInCategory category) {
            if (!builtIn.TryGetValue(category, out var c)) {
                // The name is the enum name without its prefix in this stub, for example OST_Walls
                // gives Walls, whereas Revit gives the category's localized display name.
                string name = category.ToString().StartsWith("OST_") ? category.ToString().Substring(4) : category.ToString();
                c = new Category(new ElementId(category), name);
                builtIn[category] = c;
                Insert(name, c);
            }
            return c;
        }
    }

    public class CategorySet : System.Collections.IEnumerable {
        private readonly List<Category> items = new List<Category>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Insert(Category category) { if (Contains(category)) return false; items.Add(category); return true; }
        public bool Contains(Category category) { return items.Contains(category); }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public partial class Settings {
        public Categories Categories { get; } = new Categories();
    }

    public class ElementSet : System.Collections.IEnumerable {
        private readonly List<Element> items = new List<Element>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Insert(Element element) { if (items.Contains(element)) return false; items.Add(element); return true; }
        public bool Contains(Element element) { return items.Contains(element); }
        public void Clear() { items.Clear(); }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Location {
    }

    public class LocationPoint : Location {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; set; }
    }

    public class LocationCurve : Location {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; set; }
    }
}
