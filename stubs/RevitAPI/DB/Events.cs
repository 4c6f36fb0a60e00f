// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): document
// events and the failures a transaction reports. The stand-in raises no failures of its own.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events {
    public class RevitAPIEventArgs : EventArgs {
        /// <summary>
        /// Always returns false, since nothing in this stub can cancel an event; the host reports
        /// whether the event was actually cancelled.
        /// </summary>
        public bool IsCancelled() { return false; }
    }

    public class DocumentOpenedEventArgs : RevitAPIEventArgs {
        public DocumentOpenedEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class DocumentClosingEventArgs : RevitAPIEventArgs {
        public DocumentClosingEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIEventArgs {
    }

    public class DocumentSynchronizedWithCentralEventArgs : RevitAPIEventArgs {
    }

    public class FailuresProcessingEventArgs : RevitAPIEventArgs {
        private readonly FailuresAccessor accessor;
        public FailuresProcessingEventArgs(FailuresAccessor accessor) { this.accessor = accessor; }
        public FailuresAccessor GetFailuresAccessor() { return accessor; }
    }
}

namespace Autodesk.Revit.DB {
    public class FailureDefinitionId {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; private set; }
        public override bool Equals(object obj) { return obj is FailureDefinitionId f && f.Guid == Guid; }
        public override int GetHashCode() { return Guid.GetHashCode(); }
        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) { return Equals(a, b); }
        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) { return !Equals(a, b); }
    }

    public static class BuiltInFailures {
        public static class RoomFailures {
            /// <summary>
            /// Each id gets a new random GUID every time the program runs, unlike the host's
            /// built-in failure ids, whose GUIDs are fixed. These ids therefore match only within
            /// one process.
            /// </summary>
            public static FailureDefinitionId RoomUnplaceWarning { get; } = new FailureDefinitionId(Guid.NewGuid());
            public static FailureDefinitionId SpaceUnplaceWarning { get; } = new FailureDefinitionId(Guid.NewGuid());
            public static FailureDefinitionId AreaUnplaceWarning { get; } = new FailureDefinitionId(Guid.NewGuid());
        }

        public static class GeneralFailures {
            public static FailureDefinitionId DuplicateValue { get; } = new FailureDefinitionId(Guid.NewGuid());
        }
    }

    public class FailureMessageAccessor {
        private readonly FailureDefinitionId id;
        public FailureMessageAccessor(FailureDefinitionId id, FailureSeverity severity) { this.id = id; Severity = severity; }
        internal FailureSeverity Severity { get; private set; }
        public FailureDefinitionId GetFailureDefinitionId() { return id; }
    }

    /// <summary>The failures of one transaction.</summary>
    public class FailuresAccessor {
        private readonly List<FailureMessageAccessor> messages;
        public FailuresAccessor(IEnumerable<FailureMessageAccessor> messages) { this.messages = messages.ToList(); }
        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) { return messages.Where(m => m.Severity == severity).ToList(); }
        public IList<FailureMessageAccessor> GetFailureMessages() { return messages.ToList(); }
        public void DeleteWarning(FailureMessageAccessor message) { messages.Remove(message); }
    }
}
