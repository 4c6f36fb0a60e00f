namespace Domain
{
    /// <summary>
    /// A named piece of a report placed in a section by Position.
    /// </summary>
    internal interface IReportFragment
    {
        /// <summary>
        /// Gets or sets which section index / msysreportsection that the fragment belongs to. 
        /// </summary>
        int Position { get; set; }
        string Name { get; }
    }
}
