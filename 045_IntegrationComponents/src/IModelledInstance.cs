using Integration.Components.Concepts;

namespace Integration.Components
{
    /// <summary>
    /// A modelled instance as a request for it found it: its id, whether it was found, and its text.
    /// </summary>
    public interface IModelledInstance : IIdentifiable
    {
        ModelledInstanceId Id { get; }
        RequestStatus Status { get; }
        string Description { get; }
    }
}
