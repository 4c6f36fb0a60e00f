namespace X3DSharp
{
    /// <summary>
    /// Enumerator of all used nodes in X3DSharp.
    /// 
    /// For complete list see http://www.web3d.org/specifications/X3DSpecification.html?String2#reference
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// The values are fixed numbers rather than positions, so they must not be renumbered.
        /// </summary>
        TYPE_INDEXEDFACESET = 233,
        TYPE_INDEXEDTRIANGLESET = 236,
        TYPE_INDEXEDTRIANGLESTRIPSET = 237
    }
}
