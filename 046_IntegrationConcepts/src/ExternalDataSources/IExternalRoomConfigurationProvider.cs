/*
 * Supplies the attribute configuration from which room key attributes are read.
 */
namespace Integration.Concepts.ExternalDataSources
{
    public interface IExternalRoomConfigurationProvider
    {
        IAttributeConfiguration GetConfiguration();
    }
}
