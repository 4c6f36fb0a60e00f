namespace X3DSharp
{
    /// <summary>
    /// Base of all X3D nodes; a node's text form is its ToString.
    /// </summary>
    public interface X3DNode
    {
    }

    /// <summary>
    /// Parent of geometry nodes, e.g. IndexedFaceSet.
    /// </summary>
    public interface X3DGeometryNode : X3DNode
    {
    }

    /// <summary>
    /// Parent of coordinate nodes, e.g. Coordinate.
    /// </summary>
    public interface X3DCoordinateNode : X3DNode
    {
    }

    /// <summary>
    /// Parent of normal nodes, e.g. Normal.
    /// </summary>
    public interface X3DNormalNode : X3DNode
    {
    }

    /// <summary>
    /// Parent of texture coordinate nodes.
    /// </summary>
    public interface X3DTextureCoordinateNode : X3DNode
    {
    }
}
