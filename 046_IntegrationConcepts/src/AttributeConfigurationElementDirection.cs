namespace Integration.Concepts
{
    /// <summary>
    /// Says which way a mapped attribute's value flows, or marks it as the key.
    /// </summary>
    public enum AttributeConfigurationElementDirection
    {
        Key,

        ToExternalApplication,

        ToGaltenix,

        // The names the attribute configuration editor (004) reads for the same directions (stored as the number).
        /// <summary>The key pair the items are compared (matched) by.</summary>
        PrimaryKey = Key,
        UsedForComparing = Key,
        /// <summary>Written to the model (the modelling tool's parameter).</summary>
        WriteToModelingTool = ToExternalApplication,
        Parameter = ToExternalApplication,
        /// <summary>Written to galteNix.</summary>
        WriteToGaltenix = ToGaltenix,
        Galtenix = ToGaltenix,
        ToGalteNix = ToGaltenix,
        GaltenixToModel = ToExternalApplication
    }
}
