namespace Integration.Components.Concepts
{
    /// <summary>
    /// Key value of a planned system; accepts any SystemKey, so the modelled key with the same text compares equal.
    /// </summary>
    public class PlannedSystemKey : SystemKey
    {
        public PlannedSystemKey(object value) : base(value) {}

        public static readonly PlannedSystemKey Empty = new PlannedSystemKey(null);

        public override bool Equals(object obj)
        { return obj is SystemKey && Equals((SystemKey) obj); }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
