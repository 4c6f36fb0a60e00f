/*
 * Shared contract for composed geometry such as IndexedFaceSet: coordinate, normal and texture
 * nodes, a flat index list, winding and solidity flags, a transformation matrix, and a bounding
 * box accessor.
 */
using System;

namespace X3DSharp
{
    /// <summary>
    /// Parent class for composed geometry nodes e.g. IndexedFaceSet.
    /// 
    /// see http://www.web3d.org/documents/specifications/19775-1/V3.2/Part01/components/rendering.html#X3DComposedGeometryNode
    /// </summary>
    public interface X3DComposedGeometryNode : X3DGeometryNode
    {
        X3DCoordinateNode Coord { get; set; }
        X3DNormalNode Normal { get; set; }
        X3DTextureCoordinateNode TexCoord { get; set; }
        MFInt32 Index { get; set; }
        bool Solid { get; set; }
        bool Ccw { get; set; }
        Matrix4f TransformationMatrix { get; set; }

        /// <summary>
        /// IndexedFaceSet builds this box on the first call and returns the same object on every
        /// later call.
        /// </summary>
        BoundingBoxObject GetBoundingBox();
    }
}
