using System;

namespace Evrevel.Enterprise.Math
{
    /// <summary>
    /// Class to hold an axis aligned bounding box.
    /// </summary>
    public class AABB
    {
        Vec3 center;
        Vec3 size;

        /// Center of the box.
        public Vec3 Center
        {
            get { return center; }
        }
        /// Overall size of the box.
        public Vec3 Size
        {
            get { return size; }
        }

        /// <summary>
        /// The default box has a zero Center and zero Size as built by the parameterless Vec3
        /// constructor.
        /// </summary>
        public AABB()
        {
            center = new Vec3();
            size = new Vec3();
        }

        public AABB(Vec3 center, Vec3 size)
        {
            // The given vectors are stored as passed, so later changes to them show through Center
            // and Size.
            this.center = center;
            this.size = size;
        }
    }
}
