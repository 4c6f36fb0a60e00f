/*
 * Lets the user choose and edit the attribute mapping between one kind of object (article, room,
 * system or occurrence) and IFC properties. OpenIfcConfiguration first switches on the requested
 * type to collect a title, the current configuration name, the matching builder and the external
 * attribute manager. It then shows the edit window with every configuration that builder knows for
 * that manager. After the window closes, a second switch on the same type stores the selected
 * configuration through the matching provider or manager, unless its name equals the current one.
 * Builders and configuration setters are held as Lazy, so only those for the opened type are
 * created.
 */
using System;
using System.Linq;
using System.Windows;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Extensions;
using Desktop.Ifc.AttributeConfigurations;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Syncing;
using Integration.Ifc.Articles;
using Integration.Ifc.Configuration;
using Integration.Ifc.Occurrences;
using Integration.Ifc.Room;
using Integration.Ifc.Systems;
using Languages;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;

namespace Galtenix.Client.Bim
{
    public class OpenIfcConfigurationDialog : IOpenIfcConfigurationDialog
    {
        private readonly Lazy<IOccurrenceIfcConfigurationManager> occurrenceConfigurationManager;
        private readonly Lazy<ISystemIfcConfigurationManager> systemConfigurationManager;
        private readonly Lazy<IRoomIfcConfigurationManager> roomConfigurationManager;
        /// <summary>
        /// Used here only to read the currently active configuration of each type; writing goes
        /// through the separate provider and managers.
        /// </summary>
        private readonly IIfcConfigurationProvider configurationProvider;
        private readonly Lazy<ArticleAttributeConfigurationBuilder> articleConfigurationBuilder;
        /// <summary>
        /// The external attribute managers are injected directly rather than lazily, unlike the
        /// builders.
        /// </summary>
        private readonly IfcExternalArticleAttributeManager articleAttributeManager;
        private readonly Lazy<IArticleIfcConfigurationProvider> articleConfigurationProvider;
        private readonly Lazy<RoomAttributeConfigurationBuilder> roomConfigurationBuilder;
        private readonly IfcExternalRoomAttributeManager roomAttributeManager;
        private readonly Lazy<SystemAttributeConfigurationBuilder> systemConfigurationBuilder;
        private readonly IfcExternalSystemAttributeManager systemAttributeManager;
        private readonly Lazy<OccurrenceAttributeConfigurationBuilder> occurrenceConfigurationBuilder;
        private readonly IfcExternalOccurrenceAttributeManager occurrenceAttributeManager;
        private readonly IAttributeConfigurationEditViewModelFactory viewModelFactory;

        public OpenIfcConfigurationDialog(
            IIfcConfigurationProvider configurationProvider,
            Lazy<ArticleAttributeConfigurationBuilder> articleConfigurationBuilder,
            IfcExternalArticleAttributeManager articleAttributeManager,
            Lazy<RoomAttributeConfigurationBuilder> roomConfigurationBuilder,
            IfcExternalRoomAttributeManager roomAttributeManager,
            Lazy<SystemAttributeConfigurationBuilder> systemConfigurationBuilder,
            IfcExternalSystemAttributeManager systemAttributeManager,
            IAttributeConfigurationEditViewModelFactory viewModelFactory,
            Lazy<IArticleIfcConfigurationProvider> articleConfigurationProvider,
            Lazy<IRoomIfcConfigurationManager> roomConfigurationManager,
            Lazy<ISystemIfcConfigurationManager> systemConfigurationManager,
            Lazy<OccurrenceAttributeConfigurationBuilder> occurrenceConfigurationBuilder,
            IfcExternalOccurrenceAttributeManager occurrenceAttributeManager,
            Lazy<IOccurrenceIfcConfigurationManager> occurrenceConfigurationManager)
        {
            this.configurationProvider = configurationProvider;
            this.articleConfigurationBuilder = articleConfigurationBuilder;
            this.articleAttributeManager = articleAttributeManager;
            this.articleConfigurationProvider = articleConfigurationProvider;
            this.roomConfigurationBuilder = roomConfigurationBuilder;
            this.roomAttributeManager = roomAttributeManager;
            this.roomConfigurationManager = roomConfigurationManager;
            this.systemConfigurationBuilder = systemConfigurationBuilder;
            this.systemAttributeManager = systemAttributeManager;
            this.systemConfigurationManager = systemConfigurationManager;
            this.occurrenceConfigurationBuilder = occurrenceConfigurationBuilder;
            this.occurrenceAttributeManager = occurrenceAttributeManager;
            this.occurrenceConfigurationManager = occurrenceConfigurationManager;
            this.viewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// An unrecognised configurationType hits the default case and returns before any dialog is
        /// shown.
        /// </summary>
        public void OpenIfcConfiguration(IfcConfigurationType configurationType)
        {
            string title;
            string currentConfigName;
            IAttributeConfigurationBuilderWrite configurationBuilder;
            IExternalAttributeManager externalAttributeManager;
            IExternalAttributeCreator externalAttributeCreator;

            switch (configurationType)
            {
                case IfcConfigurationType.Article:
                    title = Language.GetLang("LANG_ARTICLE") + " <-> " + Language.GetLang("LANG_IFC");
                    // Article configuration is wrapped, so the name is read from its inner
                    // Configuration; a missing configuration yields a null current name.
                    currentConfigName = configurationProvider.GetArticleConfiguration()?.Configuration.Name;
                    configurationBuilder = articleConfigurationBuilder.Value;
                    externalAttributeManager = articleAttributeManager;
                    // The creator combines the builder's own attribute manager with the IFC
                    // manager and is passed to the view model so the dialog can create new IFC
                    // properties.
                    externalAttributeCreator = new CreateIfcProperty(configurationBuilder.GaltenixAttributeManager, externalAttributeManager);
                    break;

                case IfcConfigurationType.Room:
                    title = Language.GetLang("LANG_ROOM") + " <-> " + Language.GetLang("LANG_IFC");
                    currentConfigName = configurationProvider.GetRoomConfiguration()?.Name;
                    configurationBuilder = roomConfigurationBuilder.Value;
                    externalAttributeManager = roomAttributeManager;
                    externalAttributeCreator = new CreateIfcProperty(configurationBuilder.GaltenixAttributeManager, externalAttributeManager);
                    break;

                case IfcConfigurationType.System:
                    title = Language.GetLang("LANG_SYSTEM") + " <-> " + Language.GetLang("LANG_IFC");
                    currentConfigName = configurationProvider.GetSystemConfiguration()?.Name;
                    configurationBuilder = systemConfigurationBuilder.Value;
                    externalAttributeManager = systemAttributeManager;
                    externalAttributeCreator = new CreateIfcProperty(configurationBuilder.GaltenixAttributeManager, externalAttributeManager);
                    break;

                case IfcConfigurationType.Occurrence:
                    title = Language.GetLang("LANG_OCCURRENCE") + " <-> " + Language.GetLang("LANG_IFC");
                    currentConfigName = configurationProvider.GetOccurrenceConfiguration()?.Name;
                    configurationBuilder = occurrenceConfigurationBuilder.Value;
                    externalAttributeManager = occurrenceAttributeManager;
                    externalAttributeCreator = new CreateIfcProperty(configurationBuilder.GaltenixAttributeManager, externalAttributeManager);
                    break;

                default:
                    return;
            }

            // OfType keeps only AttributeConfiguration instances and drops any other configuration
            // implementations the builder returns.
            var availableExternalConfigurations = configurationBuilder.AllConfigurations(externalAttributeManager).OfType<AttributeConfiguration>();
            IConfigurationAttributeDefinitionManager galtenixAttributeManager = configurationBuilder.GaltenixAttributeManager;
            // The current name tells the view model which configuration to preselect; the label
            // names the external column as IFC property.
            var configViewModel = viewModelFactory.Create(availableExternalConfigurations, currentConfigName, configurationBuilder, externalAttributeManager, galtenixAttributeManager, title, true, Language.GetLang("LANG_IFC_PROPERTY"), externalAttributeCreator);
            // Example values are shown next to the attributes in the editor.
            configViewModel.ShowExampleValue = true;
            DialogHelper.ShowDialog(new AttributeConfigurationEditWindow(), configViewModel, true);
            // The selection is read only after the window has closed.
            var selectedConfiguration = configViewModel.SelectedAttributeConfiguration.Configuration;

            // Names are compared ignoring case with invariant culture, so a current "Default" and
            // a selected "default" count as the same and nothing is saved; two null names are
            // equal as well, while a null current name and any selected name are not.
            if (string.Equals(currentConfigName, selectedConfiguration.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // No default case is needed here, because the first switch already returned for every
            // other type.
            switch (configurationType)
            {
                case IfcConfigurationType.Article:
                    // Articles are stored through the provider in an ArticleConfig wrapper,
                    // mirroring how the current article name was read; the other types take the
                    // configuration directly.
                    articleConfigurationProvider.Value.SetArticleConfiguration(new Integration.Ifc.Articles.ArticleConfig
                    {
                        Configuration = selectedConfiguration
                    });
                    break;

                case IfcConfigurationType.Room:
                    roomConfigurationManager.Value.SetConfiguration(selectedConfiguration);
                    break;

                case IfcConfigurationType.System:
                    systemConfigurationManager.Value.SetConfiguration(selectedConfiguration);
                    break;

                case IfcConfigurationType.Occurrence:
                    occurrenceConfigurationManager.Value.SetConfiguration(selectedConfiguration);
                    break;
            }
        }
    }
}
