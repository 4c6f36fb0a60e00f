namespace X3DSharp
{
    /// <summary>
    /// Parent class for material nodes. e.g. Material.
    /// 
    /// see http://www.web3d.org/documents/specifications/19775-1/V3.2/Part01/components/lighting.html#X3DMaterialNode
    /// </summary>
    public interface X3DMaterialNode : X3DNode
    {
        /// <summary>
        /// Main surface colour of the material.
        /// </summary>
        Color DiffuseColor { get; set; }
    }
}
