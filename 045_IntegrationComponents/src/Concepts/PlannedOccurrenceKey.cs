/*
 * Instance key for planned occurrences. Equals(object) accepts any InstanceKey, so it matches a
 * ModelledInstanceKey with the same text, ignoring case.
 */
namespace Integration.Components.Concepts
{
    public class PlannedOccurrenceKey : InstanceKey
    {
        public static readonly PlannedOccurrenceKey Empty = new PlannedOccurrenceKey(null);

        public PlannedOccurrenceKey(object value) : base(value) { }

        public override bool Equals(object obj)
        { return obj is InstanceKey && Equals((InstanceKey) obj); }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
