namespace Integration.Components.Concepts
{
    /// <summary>
    /// Whether a requested item was found. Unknown is 0, the default value.
    /// </summary>
    public enum RequestStatus
    {
        Unknown = 0,
        Missing = 1,
        Existing = 2,
        /// <summary>Present in the model (the name the system import reads for a linked system found there).</summary>
        Imported = Existing,
        /// <summary>Present on its side (the name the item import reads for the linked instances and occurrences it then loads by id).</summary>
        Created = Existing
    }
}
