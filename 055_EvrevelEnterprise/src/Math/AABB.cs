namespace Evrevel.Enterprise.Math
{
    /// <summary>
    /// Represents an axis aligned bounding box.
    /// </summary>
    public class AABB
    {
        /// <summary>
        /// Stored as a center and a full size, not as min and max corners. For example, center 0
        /// and size 2 span -1 to 1 on each axis.
        /// </summary>
        private Vec3 center;
        private Vec3 size;

        /// <summary>
        /// Gets the center of the box.
        /// </summary>
        public Vec3 Center
        {
            get { return center; }
        }

        /// <summary>
        /// Gets the size (lengths in x, y and z axis) of the box.
        /// </summary>
        public Vec3 Size
        {
            get { return size; }
        }

        /// <summary>
        /// Creates a new instance of the AABB class.
        /// </summary>
        public AABB()
        {
            // The default box has zero size at the origin.
            this.center = new Vec3();
            this.size = new Vec3();
        }

        /// <summary>
        /// Creates a new instance of the AABB class using the specified center and size parameters.
        /// </summary>
        /// <param name="center"></param>
        /// <param name="size"></param>
        public AABB(Vec3 center, Vec3 size)
        {
            // The given vectors are kept as they are, not copied.
            this.center = center;
            this.size = size;
        }
    }
}
