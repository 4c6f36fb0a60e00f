using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Geometry
{
    /// <summary>
    /// Header of a geometry buffer exchanged with the native tesselator (format 2.2.0.10): the node
    /// type, then count and byte offset of each block (coordinates, normals, texture parameters,
    /// indices). The last 6 bytes (ccw, solid, size) are kept here only and are not part of the
    /// buffer's header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GeometryHeader_2_2_0_10
    {
        public int nodeType;
        public uint coordCount;
        public uint coordOffset;
        public uint normalCount;
        public uint normalOffset;
        public uint texCoordCount;
        public uint texCoordOffset;
        public uint indexCount;
        public uint indexOffset;
        [MarshalAs(UnmanagedType.U1)]
        public bool ccw;
        [MarshalAs(UnmanagedType.U1)]
        public bool solid;
        public uint size;
    }
}
