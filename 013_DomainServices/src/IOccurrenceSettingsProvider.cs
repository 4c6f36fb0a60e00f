namespace Domain.Services
{
    /// <summary>
    /// Provides high level settings of occurrence types.
    /// </summary>
    public interface IOccurrenceSettingsProvider
    {
        /// <summary>
        /// Returns the priority and the owner configured for occurrences.
        /// </summary>
        OccurrencePriority GetPriority();
        OccurrenceOwner GetOwner();
    }
}
