/*
 * Gets and sets the current attribute configuration for each kind of Revit data. The kinds are
 * rooms, standard rooms, spaces, space standard rooms, areas, articles, occurrences, and
 * mechanical, electrical and piping systems. Each getter has a matching setter that takes a
 * persisted configuration, while the getters return the extended form.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit
{
	/// <summary>
	/// Represents storage for external data  configurations.
	/// Provides info on a specific configuration to everyone else in the add-in.
	/// </summary>
	public interface IDefaultAttributeConfigurationProvider
	{
        /// <summary>
        /// Drops every stored configuration.
        /// </summary>
        void ClearConfigurations();

        /// <summary>
        /// Getters take the command data of the current document; the article and occurrence
        /// getters take a command data wrapper instead.
        /// </summary>
        IAttributeConfigurationExtended GetCurrentRoomAttributeConfiguration(
			IRevitCommandData data);

        IAttributeConfigurationExtended GetCurrentStandardRoomAttributeConfiguration(
            IRevitCommandData data);

        IAttributeConfigurationExtended GetCurrentSpaceAttributeConfiguration(
            IRevitCommandData data);

        IAttributeConfigurationExtended GetCurrentSpaceStandardRoomAttributeConfiguration(
            IRevitCommandData data);

        IAttributeConfigurationExtended GetCurrentAreaAttributeConfiguration(
            IRevitCommandData data);

        /// <summary>
        /// Takes IRevitCommandDataWrapper, unlike the room, space, area and system getters.
        /// </summary>
        IAttributeConfigurationExtended GetCurrentArticleAttributeConfiguration(
            IRevitCommandDataWrapper data);

        /// <summary>
        /// Also takes the wrapper rather than plain command data.
        /// </summary>
        IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(
            IRevitCommandDataWrapper data);

        IAttributeConfigurationExtended GetCurrentMechanicalSystemConfiguration(
            IRevitCommandData data);

        IAttributeConfigurationExtended GetCurrentElectricalSystemConfiguration(
            IRevitCommandData data);

        IAttributeConfigurationExtended GetCurrentPipingSystemConfiguration(
            IRevitCommandData data);

        /// <summary>
        /// Setters store a persisted configuration for the matching getter to use.
        /// </summary>
        void SetCurrentMechanicalSystemConfiguration(
           IAttributeConfigurationPersisted configuration);

        void SetCurrentElectricalSystemConfiguration(
          IAttributeConfigurationPersisted configuration);

        void SetCurrentRoomAttributeConfiguration(
            IAttributeConfigurationPersisted configuration);

        void SetCurrentStandardRoomAttributeConfiguration(
            IAttributeConfigurationPersisted configuration);

        void SetCurrentSpaceAttributeConfiguration(
            IAttributeConfigurationPersisted configuration);

        void SetCurrentSpaceStandardRoomAttributeConfiguration(
            IAttributeConfigurationPersisted configuration);

        void SetCurrentAreaAttributeConfiguration(
            IAttributeConfigurationPersisted configuration);

        void SetCurrentArticleAttributeConfiguration(
             IAttributeConfigurationPersisted configuration);

        void SetCurrentOccurrenceAttributeConfiguration(
             IAttributeConfigurationPersisted configuration);

        /// <summary>
        /// Setter for piping systems; its getter is GetCurrentPipingSystemConfiguration.
        /// </summary>
        void SetCurrentPipingSystemConfiguration(IAttributeConfigurationPersisted configuration);
    }
}
