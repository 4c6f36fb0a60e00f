// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): a document
// that holds its elements in memory, with transactions that guard changes and can roll them back
// (by snapshots of parameter values and of the element list), and change notices for updaters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public partial class Document {
        private readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        private int nextId = 1;

        public Document(Autodesk.Revit.ApplicationServices.Application application, string title) {
            Application = application;
            Title = title;
            PathName = string.Empty;
            ParameterBindings = new BindingMap(this);
            Create = new Autodesk.Revit.Creation.Document(this);
            ProjectInformation = new ProjectInfo(this) { Category = Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation) };
            Phases = new PhaseArray();
            application?.AddDocument(this);
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; private set; }
        public Autodesk.Revit.Creation.Document Create { get; private set; }
        public string Title { get; set; }
        public string PathName { get; set; }
        public bool IsFamilyDocument { get; set; }
        public bool IsLinked { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsWorkshared { get; set; }
        public bool IsModifiable { get { return OpenTransaction != null; } }
        public Settings Settings { get; } = new Settings();
        public ProjectInfo ProjectInformation { get; private set; }
        public BindingMap ParameterBindings { get; private set; }
        public PhaseArray Phases { get; private set; }
        public View ActiveView { get; set; }

        private Units units = new Units(UnitSystem.Metric);
        public Units GetUnits() { return units; }
        public void SetUnits(Units value) { units = value; }

        private FamilyManager familyManager;
        public FamilyManager FamilyManager { get { return IsFamilyDocument ? familyManager ?? (familyManager = new FamilyManager(this)) : null; } }

        internal Transaction OpenTransaction { get; set; }
        internal IEnumerable<Element> Elements { get { return elements.Values.ToList(); } }

        internal void Add(Element e) {
            e.Id = new ElementId(nextId++);
            elements[e.Id.IntegerValue] = e;
            OpenTransaction?.Added.Add(e);
        }

        internal bool Contains(Element e) { return e.Id != null && elements.TryGetValue(e.Id.IntegerValue, out var x) && x == e; }

        internal void NoteModified(Element e, ElementId parameterId) {
            OpenTransaction?.Modified.Add(Tuple.Create(e.Id, parameterId));
        }

        private void CheckModifiable() {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        internal void Forget(Element e) { elements.Remove(e.Id.IntegerValue); }
        internal void Restore(Element e) { elements[e.Id.IntegerValue] = e; }

        public Element GetElement(ElementId id) {
            if (id == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("id");
            return elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        }

        public Element GetElement(string uniqueId) {
            return elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        }

        public Element GetElement(Reference reference) {
            return GetElement(reference.ElementId);
        }

        /// <summary>
        /// Removes only the one element in this stub, whereas Revit also deletes the elements that
        /// depend on it and returns all of their ids.
        /// </summary>
        public ICollection<ElementId> Delete(ElementId id) {
            CheckModifiable();
            var deleted = new List<ElementId>();
            if (elements.TryGetValue(id.IntegerValue, out var e)) {
                elements.Remove(id.IntegerValue);
                OpenTransaction.Deleted.Add(e);
                deleted.Add(id);
            }
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids) {
            return ids.ToList().SelectMany(Delete).ToList();
        }

        /// <summary>
        /// Only checks for an open transaction in this stub, whereas Revit recomputes the model
        /// here.
        /// </summary>
        public void Regenerate() {
            CheckModifiable();
        }
    }

    public class ProjectInfo : Element {
        public ProjectInfo(Document document) : base(document) { }
        public string Number { get; set; }
        public string Address { get; set; }
        public string Status { get; set; }
    }

    public class Phase : Element {
        public Phase(Document document) : base(document) { }
    }

    public enum ElementOnPhaseStatus {
        None,
        Existing,
        Invalid,
    }

    public partial class Element {
        /// <summary>Existing in every phase of its document; Invalid for an id that is no phase there.</summary>
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId) {
            return Document.GetElement(phaseId) is Phase ? ElementOnPhaseStatus.Existing : ElementOnPhaseStatus.Invalid;
        }
    }

    public class PhaseArray : System.Collections.IEnumerable {
        private readonly List<Phase> items = new List<Phase>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public Phase get_Item(int index) { return items[index]; }
        public void Append(Phase phase) { items.Add(phase); }
        public System.Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Reference {
        public Reference(Element element) { ElementId = element.Id; }
        public ElementId ElementId { get; private set; }
    }
}
