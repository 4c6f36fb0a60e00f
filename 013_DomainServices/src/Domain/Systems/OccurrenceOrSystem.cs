/*
 * Wraps either a System or an Occurrence so both can be handled as one item, with a label from an
 * injected label manager and a read-only check against the user's permission. Equality and hashing
 * use only the wrapped system and occurrence, never the label manager, permission or child count.
 */
using Infrastructure;

namespace Domain.Systems
{
    public class OccurrenceOrSystem
    {
        private readonly System system;
        private readonly IOccurrenceOrSystemLabelManager labelManager;
        private readonly IUserPermission userPermission;
        private readonly Occurrence occurrence;

        /// <summary>
        /// Leaves occurrence null, so IsOccurrence is false and IsSystem reflects the given system.
        /// </summary>
        public OccurrenceOrSystem(System system, IOccurrenceOrSystemLabelManager labelManager, IUserPermission userPermission)
        {
            this.system = system;
            this.labelManager = labelManager;
            this.userPermission = userPermission;
        }

        public OccurrenceOrSystem(Occurrence occurrence, IOccurrenceOrSystemLabelManager labelManager, IUserPermission userPermission)
        {
            this.occurrence = occurrence;
            this.labelManager = labelManager;
            this.userPermission = userPermission;
        }

        public System System
        {
            get { return system; }
        }

        public Occurrence Occurrence {
            get { return occurrence; }
        }

        public bool IsOccurrence
        {
            get { return occurrence != null; }
        }

        public bool IsSystem
        {
            get { return system != null; }
        }

        public string Label
        {
            // The manager receives the whole wrapper rather than the inner object.
            get { return labelManager.GetLabelFor(this); }
        }

        public bool IsReadOnly
        {
            // The occurrence wins when set; otherwise the system decides.
            get { return IsOccurrence ? Occurrence.IsReadOnly(userPermission) : System.IsReadOnly(userPermission); }
        }

        public int ChildCount { get; set; }

        /// <summary>
        /// False for zero and for any negative count.
        /// </summary>
        public bool HasChildren { get { return ChildCount > 0; } }

        public override int GetHashCode()
        {
            return HashCodeHelper.Generate(system, occurrence);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match, so a subclass instance never equals a base instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((OccurrenceOrSystem)obj);
        }

        protected bool Equals(OccurrenceOrSystem other)
        {
            // Static object.Equals treats two null fields as equal, so two wrappers of the same
            // system match.
            return Equals(system, other.system) && Equals(occurrence, other.occurrence);
        }

    }
}
