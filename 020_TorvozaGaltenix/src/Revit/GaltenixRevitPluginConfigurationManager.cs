/*
 * Keeps one current attribute configuration for each of ten kinds: room, standard room, space,
 * space standard room, area, article, occurrence, and mechanical, electrical and piping systems.
 * Each GetCurrent method fills its field on first use. It builds a read builder and an external
 * attribute manager from the command data, asks the builder for all valid configurations, and
 * caches the first of the last-used-or-default set. If nothing valid is found, it reports a
 * localized message through the showError callback and returns null without caching, so the next
 * call tries again. The Set methods overwrite a cached value, and ClearConfigurations resets all
 * of them.
 */
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit
{
    using System;
    using System.Linq;
    using System.Windows;

    using Classes;
    using Revit.Classes.AttributeDefinitionSyncing.Room;
    using Revit.Classes.AttributeDefinitionSyncing.Area;
    using Revit.Classes.AttributeDefinitionSyncing.Article;
    using Revit.Classes.AttributeDefinitionSyncing.Instance;
    using Revit.Classes.AttributeDefinitionSyncing.Space;
    using Revit.Systems.Domain;
    using Revit.Wrappers;
    using Language;

    using Integration.Concepts;
    using Integration.Concepts.Configurations;

    /// <summary>
    /// Each cached configuration lives until it is replaced by its Set method or dropped by
    /// ClearConfigurations.
    /// </summary>
    public class GaltenixRevitPluginConfigurationManager
    {
        /// <summary>
        /// A null field means "not resolved yet" and triggers a rebuild on the next matching Get
        /// call.
        /// </summary>
        private IAttributeConfigurationExtended roomAttributeConfiguration;
        private IAttributeConfigurationExtended spaceAttributeConfiguration;
        private IAttributeConfigurationExtended standardroomAttributeConfiguration;
        private IAttributeConfigurationExtended spaceStandardroomAttributeConfiguration;
        private IAttributeConfigurationExtended areaAttributeConfiguration;
        private IAttributeConfigurationExtended articleAttributeConfiguration;
        private IAttributeConfigurationExtended occurrenceAttributeConfiguration;
        private IAttributeConfigurationExtended mechanicalSystemConfiguration;
        private IAttributeConfigurationExtended electricalSystemConfiguration;
        private IAttributeConfigurationExtended pipingSystemConfiguration;
        /// <summary>
        /// Only the room kind gets its builder through this injectable factory. Every other kind
        /// calls its builder's static GetBuilderRead directly.
        /// </summary>
        private readonly Func<IAttributeConfigurationBuilderRead> getRoomConfigurationBuilder;
        /// <summary>
        /// Receives every "no valid configuration" message. The default constructor shows it in a
        /// message box.
        /// </summary>
        private readonly Action<string> showError;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GaltenixRevitPluginConfigurationManager" /> class. Uses the defaul
        ///     builder
        ///     and MessageBox to show error messages.
        /// </summary>
        public GaltenixRevitPluginConfigurationManager()
        {
            // The static builder is requested again on each room cache miss rather than being
            // held.
            this.getRoomConfigurationBuilder = () => RoomAttributeConfigurationBuilder.GetBuilderRead();
            this.showError = errorMessage =>
            {
                // A modal box with an OK button and a localized error title; the lookup waits
                // until it is closed.
                MessageBox.Show(
                    errorMessage,
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            };
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="GaltenixRevitPluginConfigurationManager" /> class.
        /// </summary>
        /// <param name="getRoomConfigurationBuilder">The builder to get room configurations from.</param>
        /// <param name="showError">The method to show error messages.</param>
        public GaltenixRevitPluginConfigurationManager(
            Func<IAttributeConfigurationBuilderRead> getRoomConfigurationBuilder,
            Action<string> showError)
        {
            // Neither delegate is checked here, so a null one only fails when a room lookup or an
            // error report calls it.
            this.getRoomConfigurationBuilder = getRoomConfigurationBuilder;
            this.showError = showError;
        }

        /// <summary>
        /// All ten fields are nulled, including values stored through the Set methods, so each next
        /// Get rebuilds from the project.
        /// </summary>
        public void ClearConfigurations()
        {
            this.roomAttributeConfiguration = null;
            this.standardroomAttributeConfiguration = null;
            this.spaceAttributeConfiguration = null;
            this.spaceStandardroomAttributeConfiguration = null;
            this.areaAttributeConfiguration = null;
            this.articleAttributeConfiguration = null;
            this.occurrenceAttributeConfiguration = null;
            this.electricalSystemConfiguration = null;
            this.mechanicalSystemConfiguration = null;
            this.pipingSystemConfiguration = null;
        }

        /// <summary>
        /// The manager is passed as a factory and is only invoked on a cache miss.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentRoomAttributeConfiguration(
            Func<IExternalAttributeManager> getRoomExternalAttributeManager)
        {
            if (this.roomAttributeConfiguration == null)
            {
                var configurationBuilder = this.getRoomConfigurationBuilder();
                var manager = getRoomExternalAttributeManager();

                // On failure the method returns null before assigning the field, so no failure is
                // cached.
                if (!configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var roomConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_VALID_ROOM_CONFIGURATION_EXISTS"));
                    return null;
                }

                // First throws InvalidOperationException if the last-used-or-default selection
                // comes back empty. Otherwise its first element becomes the cached room
                // configuration.
                this.roomAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(roomConfigurations).First();
            }

            return this.roomAttributeConfiguration;
        }

        /// <summary>
        /// The stored value is returned by later Get calls until it is cleared or replaced. Passing
        /// null makes the next Get rebuild it.
        /// </summary>
        public void SetCurrentRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.roomAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            if (this.standardroomAttributeConfiguration == null)
            {
                var configurationBuilder = StandardRoomAttributeConfigurationBuilder.GetBuilderRead();
                // Standard-room configurations are validated against the room attribute manager,
                // the same kind of manager used for rooms.
                var manager = RevitExternalRoomAttributeManager.Create(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var roomConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_VALID_TEMPLATE_CONFIGURATION_EXISTS"));
                    return null;
                }

                // Same selection rule as for rooms: the first of the last-used-or-default
                // configurations.
                this.standardroomAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(roomConfigurations).First();
            }

            return this.standardroomAttributeConfiguration;
        }

        public void SetCurrentStandardRoomAttributeConfiguration(
            IAttributeConfigurationPersisted configuration)
        {
            this.standardroomAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentSpaceAttributeConfiguration(IRevitCommandData data)
        {
            if (this.spaceAttributeConfiguration == null)
            {
                var configurationBuilder = SpaceAttributeConfigurationBuilder.GetBuilderRead();
                // Space configurations use the space attribute manager built from the command
                // data.
                var manager = RevitExternalSpaceAttributeManager.Create(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var roomConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_VALID_SPACE_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.spaceAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(roomConfigurations).First();
            }

            return this.spaceAttributeConfiguration;
        }

        public void SetCurrentSpaceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.spaceAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentSpaceStandardRoomAttributeConfiguration(
            IRevitCommandData data)
        {
            if (this.spaceStandardroomAttributeConfiguration == null)
            {
                var configurationBuilder = SpaceStandardRoomAttributeConfigurationBuilder.GetBuilderRead();
                // Space standard-room configurations share the space attribute manager with plain
                // space configurations, but use their own builder.
                var manager = RevitExternalSpaceAttributeManager.Create(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var roomConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_VALID_SPACE_STANDARD_ROOM_CONFIGURATION_EXISTS"));
                    return null;
                }

                // Cached separately from the space configuration, so setting one does not affect
                // the other.
                this.spaceStandardroomAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(roomConfigurations).First();
            }

            return this.spaceStandardroomAttributeConfiguration;
        }

        public void SetCurrentSpaceStandardRoomAttributeConfiguration(
            IAttributeConfigurationPersisted configuration)
        {
            this.spaceStandardroomAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentAreaAttributeConfiguration(IRevitCommandData data)
        {
            if (this.areaAttributeConfiguration == null)
            {
                // Area configurations come from the area-room-level builder, paired with the area
                // attribute manager.
                var configurationBuilder = AreaRoomLevelAttributeConfigurationBuilder.GetBuilderRead();
                var manager = RevitExternalAreaAttributeManager.Create(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var roomConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_VALID_AREA_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.areaAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(roomConfigurations).First();
            }

            return this.areaAttributeConfiguration;
        }

        public void SetCurrentAreaAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.areaAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentArticleAttributeConfiguration(
            IRevitCommandDataWrapper data)
        {
            // Unlike the other kinds, the builder is fetched even when the cached value is
            // returned.
            var configurationBuilder = ArticleAttributeConfigurationBuilder.GetBuilderRead();

            if (this.articleAttributeConfiguration == null)
            {
                // The manager is built from the wrapper's CommandData, not from the wrapper
                // itself.
                var manager = new RevitExternalArticleAttributeManager(data.CommandData);

                var validConfigurationExists = configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var articleConfigurations);

                // Configurations with an applicable-to limitation are removed before selection.
                // For example, three valid configurations of which two have
                // HasApplicableToLimitation set leave one, and that one is the only candidate
                // passed on.
                var articleConfigurationsWithCondition = articleConfigurations
                    .Where(c => !c.HasApplicableToLimitation).ToArray();

                // If the builder reports success but every configuration carries a limitation, the
                // filtered array is empty and the error path is still taken.
                validConfigurationExists = validConfigurationExists
                                           && articleConfigurationsWithCondition.Any();
                if (!validConfigurationExists)
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_VALID_ARTICLE_CONFIGURATION_EXISTS"));
                    return null;
                }

                // The last-used-or-default choice is made only among the unrestricted
                // configurations.
                this.articleAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(articleConfigurationsWithCondition).First();
            }

            return this.articleAttributeConfiguration;
        }

        public void SetCurrentArticleAttributeConfiguration(
            IAttributeConfigurationPersisted configuration)
        {
            this.articleAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(
            IRevitCommandDataWrapper data)
        {
            // Unwraps the command data and hands it to the private overload, which owns the cache
            // logic.
            return this.GetCurrentOccurrenceAttributeConfiguration(data.CommandData);
        }

        public void SetCurrentOccurrenceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.occurrenceAttributeConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentMechanicalSystemConfiguration(IRevitCommandData data)
        {
            if (this.mechanicalSystemConfiguration == null)
            {
                // A new system attribute definition manager is created on each cache miss and
                // given to the mechanical builder.
                var configurationBuilder =
                    MechanicalSystemConfigurationBuilder.GetBuilderRead(
                        new SystemConfigurationAttributeDefinitionManager());
                // The mechanical system manager is built directly from the command data.
                var manager = new MechanicalSystemExternalAttributeManager(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(manager, out var validConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang(
                            "LANG_THERE_IS_NO_VALID_CONFIGURATION_FOR_MECHANICAL_SYSTEMS_DEFINED_IN_THE_PROJECT"));
                    return null;
                }

                // Cached the same way as the other kinds; a failed lookup leaves the field null.
                this.mechanicalSystemConfiguration =
                    configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigurations).First();
            }

            return this.mechanicalSystemConfiguration;
        }

        public void SetCurrentMechanicalSystemConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.mechanicalSystemConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentElectricalSystemConfiguration(IRevitCommandData data)
        {
            if (this.electricalSystemConfiguration == null)
            {
                // Same pattern as the mechanical systems, with the electrical builder and a new
                // definition manager.
                var configurationBuilder =
                    ElectricalSystemConfigurationBuilder.GetBuilderRead(
                        new SystemConfigurationAttributeDefinitionManager());
                var manager = new ElectricalSystemExternalAttributeManager(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(manager, out var validConfigurations))
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang(
                            "LANG_THERE_IS_NO_VALID_CONFIGURATION_FOR_ELECTRICAL_SYSTEMS_DEFINED_IN_THE_PROJECT"));
                    return null;
                }

                // Selection rule matches the other kinds: the first of the last-used-or-default
                // set.
                this.electricalSystemConfiguration =
                    configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigurations).First();
            }

            return this.electricalSystemConfiguration;
        }

        public void SetCurrentElectricalSystemConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.electricalSystemConfiguration = configuration;
        }

        public IAttributeConfigurationExtended GetCurrentPipingSystemConfiguration(IRevitCommandData data)
        {
            if (this.pipingSystemConfiguration == null)
            {
                // Same pattern as the other system kinds, with the piping builder.
                var configurationBuilder =
                    PipingSystemConfigurationBuilder.GetBuilderRead(
                        new SystemConfigurationAttributeDefinitionManager());
                var manager = new PipingSystemExternalAttributeManager(data);

                if (!configurationBuilder.TryGetAllValidConfigurations(manager, out var validConfigurations))
                {
                    this.ShowError(Torvoza.Galtenix.Language.Language.GetLang("LANG_THERE_IS_NO_VALID_CONFIGURATION_FOR_PIPING_SYSTEMS_DEFINED_IN_THE_PROJECT"));
                    return null;
                }

                // Only set after a successful lookup, so an error message does not poison the
                // cache.
                this.pipingSystemConfiguration =
                    configurationBuilder.GetLastUsedOrDefaultBaseConfigurations(validConfigurations).First();
            }

            return this.pipingSystemConfiguration;
        }

        public void SetCurrentPipingSystemConfiguration(IAttributeConfigurationPersisted configuration)
        {
            this.pipingSystemConfiguration = configuration;
        }

        /// <summary>
        /// Routes every lookup failure through the delegate chosen at construction.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            this.showError(errorMessage);
        }

        /// <summary>
        /// Occurrence configurations follow the article pattern: the builder's result is filtered
        /// before selection.
        /// </summary>
        private IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(IRevitCommandData data)
        {
            if (this.occurrenceAttributeConfiguration == null)
            {
                var configurationBuilder = OccurrenceAttributeConfigurationBuilder.GetBuilderRead();
                // The instance attribute manager is built from the unwrapped command data.
                var manager = new RevitExternalInstanceAttributeManager(data);

                var validConfigurationExists = configurationBuilder.TryGetAllValidConfigurations(
                    manager,
                    out var toolConfigurations);

                // Same filter as for articles. For example, two valid occurrence configurations
                // that both carry HasApplicableToLimitation leave none, so the error is shown and
                // null is returned.
                var toolConfigurationsWithCondition = toolConfigurations
                    .Where(c => !c.HasApplicableToLimitation).ToArray();

                validConfigurationExists = validConfigurationExists
                                           && toolConfigurationsWithCondition.Any();
                if (!validConfigurationExists)
                {
                    this.ShowError(
                        Torvoza.Galtenix.Language.Language.GetLang(
                            "LANG_NO_VALID_OCCURRENCE_CONFIGURATION_EXISTS"));
                    return null;
                }

                // Chosen only from the unrestricted occurrence configurations.
                this.occurrenceAttributeConfiguration = configurationBuilder
                    .GetLastUsedOrDefaultBaseConfigurations(toolConfigurationsWithCondition).First();
            }

            return this.occurrenceAttributeConfiguration;
        }
    }
}
