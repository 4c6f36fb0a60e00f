namespace Integration.Concepts
{
    /// <summary>
    /// Says which way a mapped attribute's value flows, or marks it as the key.
    /// </summary>
    public enum AttributeConfigurationElementDirection
    {
        Key,

        ToExternalApplication,

        ToGaltenix
    }
}
