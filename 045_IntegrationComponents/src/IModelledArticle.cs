using Integration.Components.Concepts;

namespace Integration.Components
{
    /// <summary>
    /// A modelled type (article) as a request for it found it: its id, whether it was found, and its text.
    /// </summary>
    public interface IModelledArticle : IIdentifiable
    {
        ModelledArticleId Id { get; }
        RequestStatus Status { get; }
        string Description { get; }
    }
}
