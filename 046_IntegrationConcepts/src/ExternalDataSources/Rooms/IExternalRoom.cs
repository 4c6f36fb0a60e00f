using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    /// <summary>
    /// A room (space) as the outside model holds it.
    /// </summary>
    public interface IExternalRoom : IExternalItem
    {
    }
}
