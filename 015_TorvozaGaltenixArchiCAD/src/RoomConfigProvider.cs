/*
 * Supplies the room attribute configuration currently in effect: it reads all configurations known
 * to the room attribute manager for the current project, keeps those without an applicability
 * limitation, and returns the first of the last-used-or-default base configurations chosen from
 * them.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD;

public class RoomConfigProvider : IRoomConfigProvider, IConfigProvider
{
    public IExternalAttributeManager AttributeManager { get; }

    /// <summary>
    /// The room-specific manager is stored and exposed through the general attribute manager
    /// interface.
    /// </summary>
    public RoomConfigProvider(AcExternalRoomAttributeManager attributeManager) => AttributeManager = attributeManager;

    public IAttributeConfigurationExtended GetCurrentConfig()
    {
        IAttributeConfigurationBuilderRead builderRead = RoomAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance);
        return builderRead.GetLastUsedOrDefaultBaseConfigurations(from config in builderRead.AllConfigurations(AttributeManager)
                                                                  where !config.HasApplicableToLimitation
                                                                  select config).First();
    }
}
