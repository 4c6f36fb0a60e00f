/*
 * Holds the current attribute configuration for each kind of imported item: rooms, standard rooms,
 * spaces, space standard rooms and areas. It also covers articles, occurrences, and mechanical,
 * electrical and piping systems. Each of the ten getters has a matching setter that takes a
 * persisted configuration. ClearConfigurations takes no arguments.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// Interface describing an access to the component responsible for delivering the default attribute configurations. 
    /// </summary>
    public interface IDefaultAttributeConfigurationProvider
    {
        void ClearConfigurations();

        /// <summary>
        /// Getters for rooms, standard rooms, spaces, space standard rooms and areas take
        /// IRevitCommandData.
        /// </summary>
        IAttributeConfigurationPersisted GetCurrentRoomAttributeConfiguration(IRevitCommandData data);
        IAttributeConfigurationPersisted GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data);
        IAttributeConfigurationPersisted GetCurrentSpaceAttributeConfiguration(IRevitCommandData data);
        IAttributeConfigurationPersisted GetCurrentSpaceStandardRoomAttributeConfiguration(IRevitCommandData data);
        IAttributeConfigurationPersisted GetCurrentAreaAttributeConfiguration(IRevitCommandData data);
        /// <summary>
        /// Article and occurrence getters take IRevitCommandDataWrapper instead, unlike the other
        /// eight getters.
        /// </summary>
        IAttributeConfigurationPersisted GetCurrentArticleAttributeConfiguration(IRevitCommandDataWrapper data);
        IAttributeConfigurationPersisted GetCurrentOccurrenceAttributeConfiguration(IRevitCommandDataWrapper data);
        /// <summary>
        /// The system getters cover mechanical, electrical and piping systems and take
        /// IRevitCommandData.
        /// </summary>
        IAttributeConfigurationPersisted GetCurrentMechanicalSystemConfiguration(IRevitCommandData data);
        IAttributeConfigurationPersisted GetCurrentElectricalSystemConfiguration(IRevitCommandData data);
        IAttributeConfigurationPersisted GetCurrentPipingSystemConfiguration(IRevitCommandData data);

        /// <summary>
        /// Setters take only the configuration, with no command data, and are listed in a different
        /// order from the getters.
        /// </summary>
        void SetCurrentMechanicalSystemConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentElectricalSystemConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentSpaceAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentSpaceStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentAreaAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentArticleAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentOccurrenceAttributeConfiguration(IAttributeConfigurationPersisted configuration);
        void SetCurrentPipingSystemConfiguration(IAttributeConfigurationPersisted configuration);
    }
}
