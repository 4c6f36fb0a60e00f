namespace Integration.Components.Concepts
{
    /// <summary>
    /// Key value of a planned room; accepts any RoomKey, so the modelled key with the same text compares equal.
    /// </summary>
    public class PlannedRoomKey : RoomKey
    {
        public PlannedRoomKey(object value) : base(value) {}

        public static readonly PlannedRoomKey Empty = new PlannedRoomKey(null);

        public override bool Equals(object obj)
        { return obj is RoomKey && Equals((RoomKey) obj); }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
