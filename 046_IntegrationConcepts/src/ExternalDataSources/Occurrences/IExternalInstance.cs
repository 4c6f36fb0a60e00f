using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    /// <summary>
    /// An element instance of the outside model that can be linked to a planned occurrence.
    /// </summary>
    public interface IExternalInstance : IExternalItem
    {
    }
}
