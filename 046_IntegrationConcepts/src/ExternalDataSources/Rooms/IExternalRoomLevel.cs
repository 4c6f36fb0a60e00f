using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    /// <summary>
    /// A room level (a zone of rooms) as the outside model holds it.
    /// </summary>
    public interface IExternalRoomLevel : IExternalItem
    {
    }
}
