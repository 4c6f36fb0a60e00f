using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    /// <summary>
    /// A placed equipment instance (occurrence) as the outside model holds it.
    /// </summary>
    public interface IExternalOccurrence : IExternalItem
    {
    }
}
