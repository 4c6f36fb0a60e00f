/*
 * Keeps one current attribute configuration for each of ten kinds: room, standard room, space,
 * space standard room, area, article, occurrence, and mechanical, electrical and piping systems.
 * Every getter resolves its kind lazily through the same path. It gets the kind's builder reader,
 * creates an external attribute manager from the command data, and asks for all valid
 * configurations. If none qualify, it reports a localized error and returns null. Otherwise it
 * caches the first of the last-used-or-default configurations. Setters overwrite a cached entry,
 * and ClearConfigurations empties all of them so the next getter calls look them up again.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Area;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.Systems.Domain;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.ORM;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Revit
{
    using Language = Languages.Language;
    public class GaltenixRevitPluginConfigurationManager
    {
        /// <summary>
        /// Each field caches one kind. Null means not yet resolved or last lookup failed; the
        /// matching getter fills it and the matching setter replaces it.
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
        /// Only the room lookup can have its builder injected; the other kinds call their builders'
        /// static GetBuilderRead directly.
        /// </summary>
        private readonly Func<IAttributeConfigurationBuilderRead> getRoomConfigurationBuilder;
        /// <summary>
        /// Receives every lookup failure message. The default constructor shows it in a modal
        /// message box.
        /// </summary>
        private readonly Action<string> showError;

        #region Constructors

        /// <summary>
        /// Production setup: the room builder comes from RoomAttributeConfigurationBuilder, and
        /// errors appear in an OK-only error message box whose caption is the localized LANG_ERROR
        /// text.
        /// </summary>
        public GaltenixRevitPluginConfigurationManager()
        {
            this.getRoomConfigurationBuilder = () => RoomAttributeConfigurationBuilder.GetBuilderRead();
            this.showError = errorMessage =>
            {
                MessageBox.Show(errorMessage, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
            };
        }

        /// <summary>
        /// Lets callers supply the room builder and the error sink. Neither is checked, so a null
        /// delegate only fails when it is first invoked.
        /// </summary>
        public GaltenixRevitPluginConfigurationManager(Func<IAttributeConfigurationBuilderRead> getRoomConfigurationBuilder, Action<string> showError)
        {
            this.getRoomConfigurationBuilder = getRoomConfigurationBuilder;
            this.showError = showError;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Resets all ten caches to null. Each next getter call rebuilds its external attribute
        /// manager and selects again from the currently valid configurations.
        /// </summary>
        public void ClearConfigurations()
        {
            roomAttributeConfiguration = null;
            standardroomAttributeConfiguration = null;
            spaceAttributeConfiguration = null;
            spaceStandardroomAttributeConfiguration = null;
            areaAttributeConfiguration = null;
            articleAttributeConfiguration = null;
            occurrenceAttributeConfiguration = null;
            electricalSystemConfiguration = null;
            mechanicalSystemConfiguration = null;
            pipingSystemConfiguration = null;
        }

        /// <summary>
        /// Takes a factory instead of command data, so the external attribute manager is only
        /// created on a cache miss. A cached value is returned as is until it is cleared or set.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentRoomAttributeConfiguration(Func<IExternalAttributeManager> getRoomExternalAttributeManager)
        {
            if (this.roomAttributeConfiguration == null)
            {
                var configurationProvider = getRoomConfigurationBuilder();
                var externalAttributeManager = getRoomExternalAttributeManager();

                List<IAttributeConfigurationPersisted> configurations;
                bool atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    // The error is shown on every failed call, because nothing is cached on
                    // failure and the next call repeats the lookup.
                    ShowError(Language.GetLang("LANG_NO_VALID_ROOM_CONFIGURATION_EXISTS"));
                    return null;
                }

                // First throws InvalidOperationException if the last-used-or-default selection
                // comes back empty; only the validity check above guards against that.
                this.roomAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.roomAttributeConfiguration;
        }

        /// <summary>
        /// Stores the given configuration as the current room configuration. Passing null sends the
        /// next getter call back through the full lookup.
        /// </summary>
        public void SetCurrentRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            roomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Uses the standard room builder together with the room external attribute manager, so
        /// standard room configurations are validated against room attributes.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            if (this.standardroomAttributeConfiguration == null)
            {
                var configurationProvider = StandardRoomAttributeConfigurationBuilder.GetBuilderRead();
                var externalAttributeManager = RevitExternalRoomAttributeManager.Create(data);

                List<IAttributeConfigurationPersisted> configurations;
                bool atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_NO_VALID_TEMPLATE_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.standardroomAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.standardroomAttributeConfiguration;
        }

        public void SetCurrentStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            standardroomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Uses the same lookup as the room getter, but with the space builder and the space
        /// external attribute manager built from the command data.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentSpaceAttributeConfiguration(IRevitCommandData data)
        {
            if (this.spaceAttributeConfiguration == null)
            {
                var configurationProvider = SpaceAttributeConfigurationBuilder.GetBuilderRead();
                var externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);

                List<IAttributeConfigurationPersisted> configurations;
                bool atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_NO_VALID_SPACE_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.spaceAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.spaceAttributeConfiguration;
        }

        public void SetCurrentSpaceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            spaceAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Shares the space external attribute manager with the space getter but uses the space
        /// standard room builder, so both are validated against space attributes.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentSpaceStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            if (this.spaceStandardroomAttributeConfiguration == null)
            {
                var configurationProvider = SpaceStandardRoomAttributeConfigurationBuilder.GetBuilderRead();
                var externalAttributeManager = RevitExternalSpaceAttributeManager.Create(data);

                List<IAttributeConfigurationPersisted> configurations;
                bool atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_NO_VALID_SPACE_STANDARD_ROOM_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.spaceStandardroomAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.spaceStandardroomAttributeConfiguration;
        }

        public void SetCurrentSpaceStandardRoomAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            spaceStandardroomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Uses the area room level builder with an area external attribute manager built from the
        /// command data.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentAreaAttributeConfiguration(IRevitCommandData data)
        {
            if (this.areaAttributeConfiguration == null)
            {
                var configurationProvider = AreaRoomLevelAttributeConfigurationBuilder.GetBuilderRead();
                var externalAttributeManager = RevitExternalAreaAttributeManager.Create(data);

                List<IAttributeConfigurationPersisted> configurations;
                bool atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_NO_VALID_AREA_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.areaAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return areaAttributeConfiguration;
        }

        public void SetCurrentAreaAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            areaAttributeConfiguration = configuration;
        }

        /// <summary>
        /// The builder reader is fetched before the cache check, so it is obtained on every call,
        /// even when the cached value is returned.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentArticleAttributeConfiguration(IRevitCommandDataWrapper data)
        {
            var configurationProvider = ArticleAttributeConfigurationBuilder.GetBuilderRead();
            if (this.articleAttributeConfiguration == null)
            {
                var externalAttributeManager = new RevitExternalArticleAttributeManager(data.CommandData);

                var atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out List<IAttributeConfigurationPersisted> configurations);
                // Drops every configuration that carries an applicable-to limitation. For example,
                // three valid configurations with two of them limited leave one candidate. If all
                // three are limited, none remain and the error below is shown.
                var configurationsWithoutApplicableTo = configurations.Where(c => !c.HasApplicableToLimitation).ToArray();
                atLeast1ValidConfigurationExists = atLeast1ValidConfigurationExists && configurationsWithoutApplicableTo.Any();
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_NO_VALID_ARTICLE_CONFIGURATION_EXISTS"));
                    return null;
                }

                // Selection runs only over the unlimited configurations, so a last-used limited
                // configuration is never chosen here.
                this.articleAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurationsWithoutApplicableTo).First();
            }
            return this.articleAttributeConfiguration;
        }

        public void SetCurrentArticleAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            articleAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Public entry for callers holding a wrapper. It unwraps CommandData and delegates to the
        /// private overload, which does the lookup and caching.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(IRevitCommandDataWrapper data)
        {
            return this.GetCurrentOccurrenceAttributeConfiguration(data.CommandData);
        }

        public void SetCurrentOccurrenceAttributeConfiguration(IAttributeConfigurationPersisted configuration)
        {
            occurrenceAttributeConfiguration = configuration;
        }

        /// <summary>
        /// The system getters pass a new SystemConfigurationAttributeDefinitionManager into the
        /// builder reader on each cache miss. Otherwise they follow the same lookup as the room
        /// getter.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentMechanicalSystemConfiguration(IRevitCommandData data)
        {
            if (this.mechanicalSystemConfiguration == null)
            {
                var configurationProvider = MechanicalSystemConfigurationBuilder.GetBuilderRead(new SystemConfigurationAttributeDefinitionManager());
                var externalAttributeManager = new MechanicalSystemExternalAttributeManager(data);

                var atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out List<IAttributeConfigurationPersisted> configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_THERE_IS_NO_VALID_CONFIGURATION_FOR_MECHANICAL_SYSTEMS_DEFINED_IN_THE_PROJECT"));
                    return null;
                }

                this.mechanicalSystemConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.mechanicalSystemConfiguration;
        }

        public void SetCurrentMechanicalSystemConfiguration(IAttributeConfigurationPersisted configuration)
        {
            mechanicalSystemConfiguration = configuration;
        }

        /// <summary>
        /// Same flow as the mechanical system getter, with the electrical system builder and an
        /// external attribute manager built from the command data.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentElectricalSystemConfiguration(IRevitCommandData data)
        {
            if (this.electricalSystemConfiguration == null)
            {
                var configurationProvider = ElectricalSystemConfigurationBuilder.GetBuilderRead(new SystemConfigurationAttributeDefinitionManager());
                var externalAttributeManager = new ElectricalSystemExternalAttributeManager(data);

                var atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out List<IAttributeConfigurationPersisted> configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_THERE_IS_NO_VALID_CONFIGURATION_FOR_ELECTRICAL_SYSTEMS_DEFINED_IN_THE_PROJECT"));
                    return null;
                }

                this.electricalSystemConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.electricalSystemConfiguration;
        }

        public void SetCurrentElectricalSystemConfiguration(IAttributeConfigurationPersisted configuration)
        {
            electricalSystemConfiguration = configuration;
        }

        /// <summary>
        /// Same flow as the mechanical system getter, with the piping system builder and an
        /// external attribute manager built from the command data.
        /// </summary>
        public IAttributeConfigurationExtended GetCurrentPipingSystemConfiguration(IRevitCommandData data)
        {
            if (this.pipingSystemConfiguration == null)
            {
                var configurationProvider = PipingSystemConfigurationBuilder.GetBuilderRead(new SystemConfigurationAttributeDefinitionManager());
                var externalAttributeManager = new PipingSystemExternalAttributeManager(data);

                var atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out List<IAttributeConfigurationPersisted> configurations);
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_THERE_IS_NO_VALID_CONFIGURATION_FOR_PIPING_SYSTEMS_DEFINED_IN_THE_PROJECT"));
                    return null;
                }

                this.pipingSystemConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurations).First();
            }
            return this.pipingSystemConfiguration;
        }

        public void SetCurrentPipingSystemConfiguration(IAttributeConfigurationPersisted configuration)
        {
            pipingSystemConfiguration = configuration;
        }

        /// <summary>
        /// Every getter reports failures through this method, so swapping the injected delegate
        /// redirects them all.
        /// </summary>
        private void ShowError(string errorMessage)
        {
            showError(errorMessage);
        }

        /// <summary>
        /// Applies the same applicable-to filtering as the article getter, with instance attributes
        /// read through RevitExternalInstanceAttributeManager.
        /// </summary>
        private IAttributeConfigurationExtended GetCurrentOccurrenceAttributeConfiguration(IRevitCommandData data)
        {
            if (occurrenceAttributeConfiguration == null)
            {
                var configurationProvider = OccurrenceAttributeConfigurationBuilder.GetBuilderRead();
                IExternalAttributeManager externalAttributeManager = new RevitExternalInstanceAttributeManager(data);

                var atLeast1ValidConfigurationExists = configurationProvider.TryGetAllValidConfigurations(externalAttributeManager, out List<IAttributeConfigurationPersisted> configurations);
                var configurationsWithoutApplicableTo = configurations.Where(c => !c.HasApplicableToLimitation).ToArray();
                atLeast1ValidConfigurationExists = atLeast1ValidConfigurationExists && configurationsWithoutApplicableTo.Any();
                if (!atLeast1ValidConfigurationExists)
                {
                    ShowError(Language.GetLang("LANG_NO_VALID_OCCURRENCE_CONFIGURATION_EXISTS"));
                    return null;
                }

                this.occurrenceAttributeConfiguration = configurationProvider.GetLastUsedOrDefaultBaseConfigurations(configurationsWithoutApplicableTo).First();
            }
            return occurrenceAttributeConfiguration;
        }

        #endregion Methods
    }
}
