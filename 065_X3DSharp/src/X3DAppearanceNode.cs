namespace X3DSharp
{
    /// <summary>
    /// Parent class for appearance nodes. e.g. Material and Appearance.
    /// 
    /// see http://www.web3d.org/documents/specifications/19775-1/V3.2/Part01/components/interfaces.html#X3DAppearanceNode
    /// </summary>
    public interface X3DAppearanceNode : X3DNode
    {
        /// <summary>
        /// Material used to colour shapes with this appearance.
        /// </summary>
        X3DMaterialNode Material { get; set; }
    }
}
