using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    /// <summary>
    /// A room (space) as the outside model holds it, with its name and number.
    /// </summary>
    public interface IExternalRoom : ISpatialExternalItem
    {
    }
}
