// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): dynamic
// model updaters. Registered updaters run when a transaction commits, for the elements it added,
// deleted or changed that pass their triggers' filters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public class AddInId {
        public AddInId(Guid guid) { Guid = guid; }
        private Guid Guid { get; set; }
    }

    public class UpdaterId {
        public UpdaterId(AddInId addInId, Guid guid) { AddInId = addInId; Guid = guid; }
        private AddInId AddInId { get; set; }
        private Guid Guid { get; set; }
        public override bool Equals(object obj) { return obj is UpdaterId u && u.Guid == Guid; }
        public override int GetHashCode() { return Guid.GetHashCode(); }
    }

    public interface IUpdater {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    /// <summary>What a trigger reacts to: additions, deletions, or changes of one parameter.</summary>
    public class ChangeType {
        internal enum Kind { Addition, Deletion, Parameter, Any }
        internal Kind What;
        internal ElementId ParameterId;
    }

    public partial class Element {
        public static ChangeType GetChangeTypeElementAddition() { return new ChangeType { What = ChangeType.Kind.Addition }; }
        public static ChangeType GetChangeTypeAny() { return new ChangeType { What = ChangeType.Kind.Any }; }
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) { return new ChangeType { What = ChangeType.Kind.Parameter, ParameterId = parameterId }; }
        public static ChangeType GetChangeTypeParameter(Parameter parameter) { return GetChangeTypeParameter(parameter.Id); }
    }

    public class UpdaterData {
        private readonly Document document;
        private readonly List<ElementId> added, deleted, modified;
        private readonly List<Tuple<ElementId, ElementId>> changes;

        internal UpdaterData(Document document, List<ElementId> added, List<ElementId> deleted, List<Tuple<ElementId, ElementId>> changes) {
            this.document = document;
            this.added = added;
            this.deleted = deleted;
            this.changes = changes;
            modified = changes.Select(c => c.Item1).Distinct().ToList();
        }

        public Document GetDocument() { return document; }
        public ICollection<ElementId> GetAddedElementIds() { return added.ToList(); }
        /// <summary>
        /// Unlike Revit's UpdaterData, this class has no GetDeletedElementIds or IsChangeTriggered,
        /// so the deleted ids and per-parameter changes it is given can't be read back.
        /// </summary>
        public ICollection<ElementId> GetModifiedElementIds() { return modified.ToList(); }
    }

    public static class UpdaterRegistry {
        private class Registration {
            public IUpdater Updater;
            public Document Document;
            public readonly List<Tuple<Document, ElementFilter, ChangeType>> Triggers = new List<Tuple<Document, ElementFilter, ChangeType>>();
        }

        private static readonly List<Registration> registrations = new List<Registration>();

        private static Registration Find(UpdaterId id) {
            return registrations.FirstOrDefault(r => r.Updater.GetUpdaterId().Equals(id));
        }

        public static void RegisterUpdater(IUpdater updater) { RegisterUpdater(updater, null, false); }
        public static void RegisterUpdater(IUpdater updater, bool isOptional) { RegisterUpdater(updater, null, isOptional); }
        public static void RegisterUpdater(IUpdater updater, Document document) { RegisterUpdater(updater, document, false); }

        public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional) {
            if (Find(updater.GetUpdaterId()) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.");
            // isOptional is dropped; Revit records it to decide whether a document saved with this
            // updater's data warns when the updater is absent.
            registrations.Add(new Registration { Updater = updater, Document = document });
        }

        public static void UnregisterUpdater(UpdaterId id) {
            var r = Find(id);
            if (r == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
            registrations.Remove(r);
        }

        /// <summary>
        /// The document is ignored and the whole registration is removed; Revit removes the updater
        /// from that one document only.
        /// </summary>
        public static void UnregisterUpdater(UpdaterId id, Document document) { UnregisterUpdater(id); }

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) { AddTrigger(id, null, filter, change); }

        public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) {
            var r = Find(id) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
            r.Triggers.Add(Tuple.Create(document, filter, change));
        }


        /// <summary>Runs the updaters whose triggers match the changes of a committing transaction.</summary>
        internal static void Run(Document document, Transaction t) {
            // Updaters run in registration order and GetChangePriority is never consulted; Revit
            // orders them by change priority.
            foreach (var r in registrations.ToList()) {
                if (r.Document != null && r.Document != document)
                    continue;
                var added = new List<ElementId>();
                var deleted = new List<ElementId>();
                var changes = new List<Tuple<ElementId, ElementId>>();
                foreach (var trigger in r.Triggers.Where(x => x.Item1 == null || x.Item1 == document)) {
                    var kind = trigger.Item3.What;
                    if (kind == ChangeType.Kind.Addition || kind == ChangeType.Kind.Any)
                        added.AddRange(t.Added.Where(e => trigger.Item2.PassesFilter(e)).Select(e => e.Id));
                    if (kind == ChangeType.Kind.Deletion || kind == ChangeType.Kind.Any)
                        deleted.AddRange(t.Deleted.Where(e => trigger.Item2.PassesFilter(e)).Select(e => e.Id));
                    if (kind == ChangeType.Kind.Parameter || kind == ChangeType.Kind.Any)
                        changes.AddRange(t.Modified.Where(m => (kind == ChangeType.Kind.Any || m.Item2 == trigger.Item3.ParameterId)
                                                              && document.GetElement(m.Item1) is Element e && trigger.Item2.PassesFilter(e)));
                }
                if (added.Count + deleted.Count + changes.Count > 0)
                    r.Updater.Execute(new UpdaterData(document, added.Distinct().ToList(), deleted.Distinct().ToList(), changes.Distinct().ToList()));
            }
        }
    }
}
