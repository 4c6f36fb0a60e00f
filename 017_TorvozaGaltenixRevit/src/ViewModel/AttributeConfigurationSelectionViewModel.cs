/*
 * Builds the attribute-configuration picker for a Revit session. One AttributeConfigurationsData
 * is created per category (room, standard room, space, standard space, article, area, occurrence),
 * and only when the Options flags ask for it. Each one pairs a configuration builder with an
 * external Revit attribute manager and a Galtenix builder, fills its own option list with header
 * rows that cannot be selected, and preselects the last used or default configuration. The edit
 * commands open the configuration editor for one category, then rebuild that list and reselect by
 * name. OK writes the chosen configurations back through the builders and the plugin only when
 * SaveSettings is true, then closes the window.
 */
using Torvoza.MVVM;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using System.Windows;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Extensions;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    #region Helper classes
    /// <summary>
    /// Categories the constructor leaves null are treated as hidden: the ShowXGroupBox properties
    /// test for null, and SaveConfigs and GetOneSelectedConfig skip them.
    /// </summary>
    public class AttributeConfigurationSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor reads these flags once; any flag left false leaves that category's data
        /// property null.
        /// </summary>
        public class Options
        {
            public bool ShowRoomAttributeConfigs { get; set; }
            public bool ShowStandardRoomAttributeConfigs { get; set; }
            public bool ShowSpaceAttributeConfigs { get; set; }
            public bool ShowStandardSpaceAttributeConfigs { get; set; }
            public bool ShowArticleAttributeConfigs { get; set; }
            public bool ShowAreaAttributeConfigs { get; set; }
            public bool ShowOccurrenceAttributeConfigs { get; set; }

            /// <summary>
            /// Write-only shortcut that sets all seven Show flags to the same value; it has no
            /// getter, so it cannot be read back.
            /// </summary>
            public bool ShowAllAvailableConfigs
            {
                set 
                {
                    ShowRoomAttributeConfigs = value;
                    ShowStandardRoomAttributeConfigs = value;
                    ShowArticleAttributeConfigs = value;
                    ShowAreaAttributeConfigs = value;
                    ShowSpaceAttributeConfigs = value;
                    ShowStandardSpaceAttributeConfigs = value;
                    ShowOccurrenceAttributeConfigs = value;
                }
            } 
        }

        /// <summary>
        /// Holds everything one category needs: the builder that loads and persists configurations,
        /// the external Revit attribute manager, the Galtenix-side manager passed on to the editor,
        /// and the editor window title.
        /// </summary>
        public class AttributeConfigurationsData
        {
            public AttributeConfigurationsData(
                AttributeConfigurationBuilder confiurationBuilder,
                IExternalAttributeManager externalAttributeManager,
                IDbAttributeManager galteNixAttributeManager,
                string configurationEditorWindowTitle)
            {
                ConfigurationBuilder = confiurationBuilder;
                ExternalAttributeManager = externalAttributeManager;
                GaltenixAttributeManager = galteNixAttributeManager;
                ConfigurationEditorWindowTitle = configurationEditorWindowTitle;
                // Because the options are built here, AvailableConfigurations and
                // SelectedConfiguration are already filled by the time the view model exposes this
                // object.
                BuildOptions();
            }

            public AttributeConfigurationBuilder ConfigurationBuilder { get; private set; }
            public IExternalAttributeManager ExternalAttributeManager { get; private set; }
            public IDbAttributeManager GaltenixAttributeManager { get; private set; }
            public string ConfigurationEditorWindowTitle { get; private set; }
            /// <summary>
            /// Settable from outside; BuildOptions resets it to the last used or default entry, and
            /// EditConfiguration may replace it after an edit.
            /// </summary>
            public AttributeConfigurationSelectionOption SelectedConfiguration { get; set; }
            public ObservableCollection<AttributeConfigurationSelectionOption> AvailableConfigurations { get; private set; }

            /// <summary>
            /// Does nothing when nothing is selected; the value handed to the builder is the
            /// underlying AttributeConfiguration, not the option wrapper.
            /// </summary>
            public void SaveLastUsed()
            {
                if (SelectedConfiguration != null)
                {
                    ConfigurationBuilder.SetLasedUsedConfiguration(SelectedConfiguration.Configuration);
                }
            }

            /// <summary>
            /// Rebuilds the list in place, so anything holding AvailableConfigurations sees the
            /// same collection instance cleared and refilled rather than a new one.
            /// </summary>
            public void Refresh()
            {
                BuildOptions();
            }

            private void BuildOptions()
            {
                // The collection is created once and afterwards only cleared, so it keeps its
                // identity across Refresh calls.
                if (AvailableConfigurations == null)
                {
                    AvailableConfigurations = new ObservableCollection<AttributeConfigurationSelectionOption>();
                }
                else
                {
                    AvailableConfigurations.Clear();
                }

                List<AttributeConfiguration> allValidConfigs;
                // If the builder reports failure, the list stays empty and SelectedConfiguration
                // keeps whatever value it had before.
                if (ConfigurationBuilder.TryGetAllValidConfigurations(ExternalAttributeManager, out allValidConfigs))
                {
                    // Configurations not available to users are set aside so they can be listed
                    // last under their own header.
                    var adminCfgs = allValidConfigs
                        .Where(c => !c.IsAvailableToUsers)
                            .Select(c => new AttributeConfigurationSelectionOption(c))
                                .ToList();

                    // Headers appear only when admin configs exist. Example: user configs U1, U2
                    // and admin config A1 give 'Configurations:', U1, U2, 'Admin configs:', A1;
                    // with no admin config the list is just the user configs with no header at
                    // all.
                    if (adminCfgs.Any())
                    {
                        AvailableConfigurations.Add(new AttributeConfigurationSelectionOption("Configurations:"));
                    }
                    AvailableConfigurations.AddRangeUnique(
                        allValidConfigs
                            .Where(c => c.IsAvailableToUsers)
                                .Select(c => new AttributeConfigurationSelectionOption(c)));

                    if (adminCfgs.Any())
                    {
                        AvailableConfigurations.Add(new AttributeConfigurationSelectionOption("Admin configs:"));
                        AvailableConfigurations.AddRangeUnique(adminCfgs);
                    }

                    // The builder picks the last used or default configuration from the valid set.
                    // The matching option is found by comparing Configuration with ==, and when
                    // nothing matches, SelectedConfiguration becomes null.
                    var enabledCfg = ConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(allValidConfigs);
                    SelectedConfiguration = AvailableConfigurations.FirstOrDefault(o => o.Configuration == enabledCfg);
                }
            }
        }

        /// <summary>
        /// One row of the picker: either a real configuration labelled by its name, or a header row
        /// that has only a label and a null Configuration.
        /// </summary>
        public class AttributeConfigurationSelectionOption
        {
            public AttributeConfiguration Configuration { get; private set; }
            public string Label { get; private set; }
            /// <summary>
            /// Header rows have no Configuration, so this is false for them, and IsDefault then
            /// stays false without touching Configuration.
            /// </summary>
            public bool IsSelectable { get { return Configuration != null;}}
            public bool IsDefault { get { return IsSelectable && Configuration.IsDefault; } }

            public AttributeConfigurationSelectionOption(string notSelectableLabel)
            {
                Label = notSelectableLabel;
            }

            /// <summary>
            /// Label is copied from config.Name here and is not refreshed if the name changes
            /// later; a rebuild through BuildOptions creates new options instead.
            /// </summary>
            public AttributeConfigurationSelectionOption(AttributeConfiguration config)
            {
                Label = config.Name;
                Configuration = config;
            }
        }

        #endregion
        #region Publics
        /// <summary>
        /// Each of these is null when its category was not requested in Options, or, for article
        /// and occurrence, when the rights check in the constructor fails.
        /// </summary>
        public AttributeConfigurationsData RoomAttributeConfigs { get; private set; }
        public AttributeConfigurationsData StandardRoomAttributeConfigs {get; private set; }
        public AttributeConfigurationsData SpaceAttributeConfigs {get; private set; }
        public AttributeConfigurationsData StandardSpaceAttributeConfigs {get; private set; }
        public AttributeConfigurationsData ArticleAttributeConfigs { get; private set; }
        public AttributeConfigurationsData AreaAttributeConfigs {get; private set; }
        public AttributeConfigurationsData OccurrenceAttributeConfigs {get; private set; }
        /// <summary>
        /// Checked by SaveAndClose: when it is false, OK closes without storing anything.
        /// </summary>
        public bool SaveSettings { get; set; }
        public bool CanSaveSettings { get; set; }
        /// <summary>
        /// Plain negation of CanSaveSettings with no setter of its own, so it changes only through
        /// CanSaveSettings.
        /// </summary>
        public bool CanNotSaveSettings { get { return !CanSaveSettings; } }
        #endregion
        #region Commands
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand EditRoomAttributeConfigsCommand { get; set; }
        public DelegateCommand EditStandardRoomAttributeConfigsCommand { get; set; }
        public DelegateCommand EditSpaceAttributeConfigsCommand { get; set; }
        public DelegateCommand EditStandardSpaceAttributeConfigsCommand {get; set;}
        public DelegateCommand EditArticleAttributeConfigsCommand { get; set; }
        public DelegateCommand EditAreaAttributeConfigsCommand {get; set;}
        public DelegateCommand EditOccurrenceAttributeConfigsCommand {get; set;}
        #endregion

        /// <summary>
        /// The commands are wired before any data loads. Each edit lambda reads its data property
        /// when the command runs, so it sees the object assigned further down in this constructor.
        /// </summary>
        public AttributeConfigurationSelectionViewModel(IRevitCommandData data, Options options)
        {
            #region Commands
            this.OkCommand = new DelegateCommand(SaveAndClose);
            this.EditRoomAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(RoomAttributeConfigs));
            this.EditStandardRoomAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(StandardRoomAttributeConfigs));
            this.EditSpaceAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(SpaceAttributeConfigs));
            this.EditStandardSpaceAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(StandardSpaceAttributeConfigs));
            this.EditArticleAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(ArticleAttributeConfigs));
            this.EditAreaAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(AreaAttributeConfigs));
            this.EditOccurrenceAttributeConfigsCommand = new DelegateCommand((o) => EditConfiguration(OccurrenceAttributeConfigs));
            #endregion

            #region Loading config builders data
            // One room attribute manager is created when either flag is set and shared by the room
            // and standard room data.
            if (options.ShowRoomAttributeConfigs || options.ShowStandardRoomAttributeConfigs)
            {
                var roomAttrMgr = RevitExternalRoomAttributeManager.Create(data);
                if (options.ShowRoomAttributeConfigs)
                {
                    this.RoomAttributeConfigs = new AttributeConfigurationsData(
                        new RoomAttributeConfigurationBuilder(), 
                        roomAttrMgr, 
                        CSProject.CurrentInstance.RoomBuilder, 
                        "Room attribute configuration editor");
                }
                if (options.ShowStandardRoomAttributeConfigs)
                {
                    this.StandardRoomAttributeConfigs = new AttributeConfigurationsData(
                        new StandardRoomAttributeConfigurationBuilder(), 
                        roomAttrMgr, 
                        CSProject.CurrentInstance.StandardRoomBuilder, 
                        "Room Template attribute configuration editor");
                }
            }

            // Area data gets its own attribute manager and uses the Galtenix RoomLevelBuilder.
            if (options.ShowAreaAttributeConfigs)
            {
                var areaManager = RevitExternalAreaAttributeManager.Create(data);
                this.AreaAttributeConfigs = new AttributeConfigurationsData(
                    new AreaRoomLevelAttributeConfigurationBuilder(),
                    areaManager,
                    CSProject.CurrentInstance.RoomLevelBuilder,
                    "Area attribute configuration editor");
            }

            // Same sharing as for rooms: one space manager serves both the space and standard
            // space data. Space data reuses the Galtenix RoomBuilder and standard space data the
            // StandardRoomBuilder, the same builders as the room categories.
            if (options.ShowSpaceAttributeConfigs || options.ShowStandardSpaceAttributeConfigs)
            {
                var spaceManager = RevitExternalSpaceAttributeManager.Create(data);

                if (options.ShowSpaceAttributeConfigs)
                {
                    this.SpaceAttributeConfigs = new AttributeConfigurationsData(
                        new SpaceAttributeConfigurationBuilder(),
                        spaceManager, 
                        CSProject.CurrentInstance.RoomBuilder,
                        "MEP Space Attribute Configuration Editor");
                }
                if (options.ShowStandardSpaceAttributeConfigs)
                {
                    this.StandardSpaceAttributeConfigs = new AttributeConfigurationsData(
                        new SpaceStandardRoomAttributeConfigurationBuilder(),
                        spaceManager, 
                        CSProject.CurrentInstance.StandardRoomBuilder,
                        "MEP Space Template attribute configuration editor");
                }
            }

            // Article configs load only when requested and when the current user's EquipmentRights
            // value is 3 or lower; otherwise ArticleAttributeConfigs stays null and its group box
            // is hidden.
            if (options.ShowArticleAttributeConfigs && CSProject.CurrentInstance.CurrentUser.EquipmentRights <= 3)
            {
                var articleCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var articleDataManager = new RevitExternalArticleAttributeManager(data, articleCategories);
                this.ArticleAttributeConfigs = new AttributeConfigurationsData(
                    new ArticleAttributeConfigurationBuilder(),
                    articleDataManager,
                    CSProject.CurrentInstance.ArticleBuilder, 
                    "FF&E attribute configuration editor");
            }

            // Occurrence uses the same rights check and the same default article categories,
            // fetched again here. It differs in using an instance attribute manager and an
            // occurrence builder that receives the current project.
            if (options.ShowOccurrenceAttributeConfigs && CSProject.CurrentInstance.CurrentUser.EquipmentRights <= 3)
            {
                var occurrenceCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
                var occurrenceDataManager = new RevitExternalInstanceAttributeManager(data, occurrenceCategories);
                this.OccurrenceAttributeConfigs = new AttributeConfigurationsData(
                    new OccurrenceConfigurationBuilder(CSProject.CurrentInstance),
                    occurrenceDataManager,
                    CSProject.CurrentInstance.RoomArticleOccurrenceBuilder,
                    "Instance/Occurrence data attribute configuration editor");
            }
            #endregion
        }

        /// <summary>
        /// Returns the selection of the first non-null category, in the order room, space, area,
        /// standard room, standard space, occurrence; ArticleAttributeConfigs is not part of this
        /// chain. The selection check applies only to that first category. Example: with only area
        /// and occurrence shown and nothing selected for area, the result is null even if
        /// occurrence has a selection.
        /// </summary>
        public AttributeConfiguration GetOneSelectedConfig()
        {
            AttributeConfigurationsData config = 
                RoomAttributeConfigs ??
                SpaceAttributeConfigs ??
                AreaAttributeConfigs ??
                StandardRoomAttributeConfigs ??
                StandardSpaceAttributeConfigs ??
                OccurrenceAttributeConfigs; //THIS MAY BE NULL IF ALL CONFIGURATIONS ARE HIDDEN, HENCE CLIENTS OF THIS METHOD SHOULD NOT EXPECT ANY RESULTS IF PLUGIN IS ALSO CONFIGURED TO HIDE ALL CONFIGS
            //if all configs are hidden, this method should not be called.

            if (config == null || config.SelectedConfiguration == null)
            {
                return null;
            }

            return config.SelectedConfiguration.Configuration;
        }

        #region Methods
        /// <summary>
        /// Command handler for OK; param is ignored, and Close runs whether or not settings are
        /// saved.
        /// </summary>
        public void SaveAndClose(object param)
        {
            if (SaveSettings)
            {
                SaveConfigs();
            }
            this.Close();
        }

        /// <summary>
        /// For each loaded category that has a selection, the selection is first stored as last
        /// used through its builder and then made current in the plugin. Categories without a
        /// selection are skipped, and the seven blocks do not depend on each other.
        /// </summary>
        void SaveConfigs()
        {
            if (RoomAttributeConfigs != null && RoomAttributeConfigs.SelectedConfiguration != null)
            {
                RoomAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentRoomAttributeConfiguration(RoomAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (StandardRoomAttributeConfigs != null && StandardRoomAttributeConfigs.SelectedConfiguration != null)
            {
                StandardRoomAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentStandardRoomAttributeConfiguration(StandardRoomAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (SpaceAttributeConfigs != null && SpaceAttributeConfigs.SelectedConfiguration != null)
            {
                SpaceAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentSpaceAttributeConfiguration(SpaceAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (StandardSpaceAttributeConfigs != null && StandardSpaceAttributeConfigs.SelectedConfiguration != null)
            {
                StandardSpaceAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentSpaceStandardRoomAttributeConfiguration(StandardSpaceAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (ArticleAttributeConfigs != null && ArticleAttributeConfigs.SelectedConfiguration != null)
            {
                ArticleAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentArticleAttributeConfiguration(ArticleAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (AreaAttributeConfigs != null && AreaAttributeConfigs.SelectedConfiguration != null)
            {
                AreaAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentAreaAttributeConfiguration(AreaAttributeConfigs.SelectedConfiguration.Configuration);
            }

            if (OccurrenceAttributeConfigs != null && OccurrenceAttributeConfigs.SelectedConfiguration != null)
            {
                OccurrenceAttributeConfigs.SaveLastUsed();
                GaltenixRevitPlugin.Plugin.SetCurrentOccurrenceAttributeConfiguration(OccurrenceAttributeConfigs.SelectedConfiguration.Configuration);
            }
        }

        /// <summary>
        /// Opens the editor on every configuration the builder knows for this category
        /// (AllConfigurations, not only the valid ones), with the current choice preselected by
        /// name, then reloads the category from the builder so the edits show up.
        /// </summary>
        private void EditConfiguration(AttributeConfigurationsData configData)
        {
            var configurationsToEdit = configData.ConfigurationBuilder.AllConfigurations(configData.ExternalAttributeManager);
            // An empty name is passed when nothing is selected.
            var selectedConfigName = configData.SelectedConfiguration != null ? configData.SelectedConfiguration.Configuration.Name : string.Empty;

            var viewmodel = new Torvoza.Galtenix.ViewModel.AttributeConfigurationEditViewModel(
                configurationsToEdit,
                selectedConfigName,
                configData.ConfigurationBuilder,
                configData.ExternalAttributeManager,
                configData.GaltenixAttributeManager,
                configData.ConfigurationEditorWindowTitle,
                true,
                "Revit",
                true);

            // Everything below runs after ShowDialog returns and uses the editor view model's
            // state at that point.
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, viewmodel);

            //reload with changes from editor window
            configData.Refresh();

            // Refresh created new option objects and reset the selection to last used or default,
            // so the editor's selected configuration is matched again by name. If no valid config
            // has that name, the choice made by Refresh stays.
            var selectLastEdited = configData.AvailableConfigurations.FirstOrDefault(
                c => c.IsSelectable
                && c.Configuration.Name == viewmodel.SelectedAttributeConfiguration.Name);

            if (selectLastEdited != null)
            {
                configData.SelectedConfiguration = selectLastEdited;
            }

            // Raised for every category because the one edited is not tracked.
            // AreaAttributeConfigs is included in this list.
            OnPropertyChanged("RoomAttributeConfigs");
            OnPropertyChanged("AreaAttributeConfigs");
            OnPropertyChanged("StandardRoomAttributeConfigs");
            OnPropertyChanged("SpaceAttributeConfigs");
            OnPropertyChanged("StandardSpaceAttributeConfigs");
            OnPropertyChanged("ArticleAttributeConfigs");
            OnPropertyChanged("OccurrenceAttributeConfigs");

            //reset revit selected view settings cache
            GaltenixRevitPlugin.Plugin.ClearConfigurations();
        }

        /// <summary>
        /// True if room attribute selection should show. At least one of the Rooms config or room object config should
        /// be visible before this will work
        /// </summary>
        public bool ShowRoomsConfigsGroupBox
        {
            // The data properties are set only in the constructor, so this value does not change
            // afterwards.
            get
            {
                return RoomAttributeConfigs != null || StandardRoomAttributeConfigs != null;
            }
        }
        /// <summary>
        /// Shown when either the space data or the standard space data was loaded.
        /// </summary>
        public bool ShowSpacesConfigsGroupBox
        {
            get
            {
                return SpaceAttributeConfigs != null || StandardSpaceAttributeConfigs != null;
            }
        }
        /// <summary>
        /// A null value here also reflects the rights check in the constructor, not only the option
        /// flag.
        /// </summary>
        public bool ShowArticlesConfigsGroupBox
        {
            get
            {
                return ArticleAttributeConfigs != null;
            }
        }
        public bool ShowAreaConfigsGroupBox
        {
            get
            {
                return AreaAttributeConfigs != null;
            }
        }
        /// <summary>
        /// Like articles, this also depends on the rights check in the constructor.
        /// </summary>
        public bool ShowOccurrencesConfigsGroupBox
        {
            get
            {
                return OccurrenceAttributeConfigs != null;
            }
        }
        #endregion
    }
}
