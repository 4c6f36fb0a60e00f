/*
 * Room key for modelled rooms. Equals(object) accepts any RoomKey and defers to its typed Equals,
 * and the hash is the base one.
 */
namespace Integration.Components.Concepts
{
    public class ModelledRoomKey : RoomKey
    {
        public ModelledRoomKey(object value) : base(value) {}

        public static readonly ModelledRoomKey Empty = new ModelledRoomKey(null);

        public override bool Equals(object obj)
        { return obj is RoomKey && Equals((RoomKey) obj); }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
