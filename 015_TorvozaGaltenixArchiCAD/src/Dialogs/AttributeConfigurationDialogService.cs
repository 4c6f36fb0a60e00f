/*
 * Opens the attribute-mapping editor for one of three kinds of configuration, after making sure
 * the user is logged in. Show reads the Type of an extended configuration and hands
 * article/object, occurrence and room/zone types to a private method. Each of these gets a write
 * builder for the current project and collects all of its configurations against an external
 * attribute manager. It then passes them, with the builder and both attribute managers, to the
 * view-model factory and shows the result in a new edit window. The room path reuses one injected
 * external manager, while the other two build a fresh manager on each call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AddIns;
using AddIns.Frontend.WPF;
using AddIns.Frontend.WPF.Panel;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Desktop.Common.AttributeConfiguration;
using Frontend.WPF.Dialogs;
using Integration.Concepts.Configurations;
using Languages;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.ArchiCAD.ViewModel;
using System.Windows;
using Frontend.WPF;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;
using AttributeConfigurationEditWindow = Torvoza.Galtenix.View.AttributeConfigurationEditWindow;
using AttributeConfigurationEditViewModel = Torvoza.Galtenix.ViewModel.AttributeConfigurationEditViewModel;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    using Language = Languages.Language;
    /// <summary>
    /// Dependencies wrapped in Lazy are only resolved the first time a dialog path needs them; the
    /// login provider is used directly.
    /// </summary>
    internal class AttributeConfigurationDialogService : IAttributeConfigurationDialogService
    {
        /// <summary>
        /// Shared by every room dialog opened through this instance, because Lazy keeps the first
        /// value it creates.
        /// </summary>
        private readonly Lazy<AcExternalRoomAttributeManager> externalRoomAttributeManager;
        private readonly ILoginProvider loginProvider;
        private readonly Lazy<ICanGetSelectedZones> zoneSelection;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> attributeConfigurationEditViewModelFactory;

        public AttributeConfigurationDialogService(Lazy<AcExternalRoomAttributeManager> externalRoomAttributeManager,
            ILoginProvider loginProvider,
            Lazy<ICanGetSelectedZones> zoneSelection,
            Lazy<IAttributeConfigurationEditViewModelFactory> attributeConfigurationEditViewModelFactory)
        {
            this.externalRoomAttributeManager = externalRoomAttributeManager;
            this.loginProvider = loginProvider;
            this.zoneSelection = zoneSelection;
            this.attributeConfigurationEditViewModelFactory = attributeConfigurationEditViewModelFactory;
        }

        /// <summary>
        /// Returns without doing anything when EnsureLoggedIn gives false, so no builder or manager
        /// is created for a user who is not logged in.
        /// </summary>
        public void Show(IAttributeConfiguration config, CanShowAllExternalAttributes canShowAllExternalAttributes)
        {
            if(!this.loginProvider.EnsureLoggedIn())
            {
                return;
            }

            // A configuration that does not implement IAttributeConfigurationExtended gives a null
            // Type. Null or any unlisted type string matches no case, so the call returns without
            // opening anything. Each kind accepts two spellings; for example both "room" and
            // "ac-zone" open the room editor.
            switch((config as IAttributeConfigurationExtended)?.Type)
            {
                case "article":
                case "ac-object":
                    this.ShowArticleAttributeConfiguration(canShowAllExternalAttributes);
                    break;

                case "occurrence":
                case "ac-occurrence":
                    this.ShowOccurrenceAttributeConfiguration(canShowAllExternalAttributes);
                    break;

                case "room":
                case "ac-zone":
                    this.ShowRoomAttributeConfiguration();
                    break;
            }
        }

        private void ShowArticleAttributeConfiguration(CanShowAllExternalAttributes canShowAllExternalAttributes)
        {
            // Built anew on every call, with the core object parameter source taken from the
            // global container rather than the constructor.
            AcExternalArticleAttributeManager externalAttributeManager = new AcExternalArticleAttributeManager(Container.Instance.Get<ICanGetCoreObjectParameters>());
            IConfigurationAttributeDefinitionManager galtenixAttributeDefinitionManager = new ArticleConfigurationAttributeDefinitionManager(new ArticleConfigurationAttributeTranslator());

            // The cast always succeeds because the manager was created as
            // ArticleConfigurationAttributeDefinitionManager two lines above; it is held through
            // the interface only for passing to the factory.
            IAttributeConfigurationBuilderWrite configurationBuilder = ObjectAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance, (ArticleConfigurationAttributeDefinitionManager)galtenixAttributeDefinitionManager);
            // OfType keeps only concrete AttributeConfiguration entries and drops any other
            // IAttributeConfiguration the builder returns.
            IEnumerable<AttributeConfiguration> configurations = configurationBuilder.AllConfigurations(externalAttributeManager).OfType<AttributeConfiguration>();

            bool canShowAllExternalAttributesBoolean = canShowAllExternalAttributes == CanShowAllExternalAttributes.Yes;

            // The final argument is null when canShowAllExternalAttributes is Yes; for any other
            // value the localized object-properties-not-shown warning text is passed instead.
            AttributeConfigurationEditViewModel viewModel = attributeConfigurationEditViewModelFactory.Value.Create(configurations, string.Empty, configurationBuilder, externalAttributeManager, galtenixAttributeDefinitionManager, "Item <-> Object configuration", false, Language.GetLang("LANG_ARCHICAD_PARAMETER"), null, null, null, !canShowAllExternalAttributesBoolean ? Language.GetLang("LANG_WARNING_OBJECT_PROPERTIES_NOT_SHOWN") : null);
            DialogHelper.ShowDialog(new AttributeConfigurationEditWindow(), viewModel, true);
        }

        private void ShowOccurrenceAttributeConfiguration(CanShowAllExternalAttributes canShowAllExternalAttributes)
        {
            bool canShowAllExternalAttributesBoolean = canShowAllExternalAttributes == CanShowAllExternalAttributes.Yes;

            var externalAttributeManager = new AcExternalInstanceAttributeManager(Container.Instance.Get<ICanGetCoreObjectParameters>());
            // Unlike the article path, the Galtenix definition manager is taken from the builder
            // after it is created, so builder and manager stay paired.
            var configurationBuilder = OccurrenceConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);
            var configurations = configurationBuilder.AllConfigurations(externalAttributeManager).OfType<AttributeConfiguration>();
            var galtenixAttributeDefinitionManager = configurationBuilder.GaltenixAttributeManager;

            AttributeConfigurationEditViewModel viewModel = attributeConfigurationEditViewModelFactory.Value.Create(configurations, string.Empty, configurationBuilder, externalAttributeManager, galtenixAttributeDefinitionManager, "Item Occurrence <-> Object configuration", false, Language.GetLang("LANG_ARCHICAD_PARAMETER"), null, null, null, !canShowAllExternalAttributesBoolean ? Language.GetLang("LANG_WARNING_OBJECT_PROPERTIES_NOT_SHOWN") : null);
            DialogHelper.ShowDialog(new AttributeConfigurationEditWindow(), viewModel, true);
        }

        private void ShowRoomAttributeConfiguration()
        {
            var configurationBuilder = RoomAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);
            var configurations = configurationBuilder.AllConfigurations(this.externalRoomAttributeManager.Value).OfType<AttributeConfiguration>();
            var galtenixAttributeDefinitionManager = configurationBuilder.GaltenixAttributeManager;

            // Queried each time the dialog opens; when no zone is selected, the
            // zone-properties-not-shown warning goes to the factory instead of null.
            var zoneSelected = this.zoneSelection.Value.GetSelectedZones().Any();

            var viewModel = this.attributeConfigurationEditViewModelFactory.Value.Create(configurations,
                string.Empty,
                configurationBuilder,
                this.externalRoomAttributeManager.Value,
                galtenixAttributeDefinitionManager,
                "Room <-> Zone configuration",
                false,
                Language.GetLang("LANG_ARCHICAD_PARAMETER"),
                null,
                null,
                null,
                !zoneSelected ? Language.GetLang("LANG_WARNING_ZONE_PROPERTIES_NOT_SHOWN") : null);

            var view = new AttributeConfigurationEditWindow();

            DialogHelper.ShowDialog(view, viewModel, true);
        }
    }
}
