/*
 * Holds the fields of an IndexedTriangleStripSet geometry node: coordinate, normal and
 * texture-coordinate nodes, the strip index list (empty, not null, when new), the Solid and Ccw
 * flags (both true when new) and a transformation matrix; GetBoundingBox passes the node itself to
 * a new BoundingBoxObject.
 */
namespace X3DSharp
{
    /// <summary>
    /// IndexedTriangleStripSet node: strips of triangles given by Index, strips separated by -1.
    /// </summary>
    public class IndexedTriangleStripSet : X3DComposedGeometryNode
    {
        private MFInt32 index = new MFInt32();
        private bool solid = true;
        private bool ccw = true;

        public X3DCoordinateNode Coord { get; set; }
        public X3DNormalNode Normal { get; set; }
        public X3DTextureCoordinateNode TexCoord { get; set; }
        public MFInt32 Index { get { return index; } set { index = value; } }
        public bool Solid { get { return solid; } set { solid = value; } }
        public bool Ccw { get { return ccw; } set { ccw = value; } }
        public Matrix4f TransformationMatrix { get; set; }

        public BoundingBoxObject GetBoundingBox()
        {
            return new BoundingBoxObject(this);
        }
    }
}
