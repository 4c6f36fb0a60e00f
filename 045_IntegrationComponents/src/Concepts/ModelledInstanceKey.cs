/*
 * Instance key for modelled instances. Equals(object) accepts any InstanceKey, so it matches a
 * PlannedOccurrenceKey with the same text, ignoring case.
 */
namespace Integration.Components.Concepts
{
    public class ModelledInstanceKey : InstanceKey
    {
        public static readonly ModelledInstanceKey Empty = new ModelledInstanceKey(null);

        public ModelledInstanceKey(object value) : base(value) {}

        public override bool Equals(object obj)
        { return obj is InstanceKey && Equals((InstanceKey) obj); }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
