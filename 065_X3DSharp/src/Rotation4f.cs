namespace X3DSharp
{
    /// <summary>
    /// SFRotation of floats: the axis in X, Y and Z and the angle (radians) in R.
    /// </summary>
    public class Rotation4f
    {
        public Rotation4f() { }

        public Rotation4f(float x, float y, float z, float r)
        {
            X = x;
            Y = y;
            Z = z;
            R = r;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float R { get; set; }
    }
}
