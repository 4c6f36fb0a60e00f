/*
 * Sets up a Revit external application that adds a ribbon tab of command buttons, watches rooms,
 * spaces and areas through a registered updater, and hooks document, view, options-dialog and
 * failure events at startup; shutdown undoes the updater, the failure handler and the named-pipe
 * host. Logging in stores the chosen project's database connection and user, raises CloseProject,
 * applies the track-changes setting and opens a WCF named-pipe host. Track-changes state is kept
 * on one ribbon button, a registry flag and TrackChangesRunning, and while it is on, unplaced
 * room, space and area warnings are removed during failure processing. Work that needs the Revit
 * API is queued as one-time or repeating idle tasks, and each Idling event runs at most one task
 * from each queue. Attribute configurations are resolved lazily per element kind and cached until
 * a document opens or closes, a view activates or CloseProject fires.
 */
using System;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.ServiceModel;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.Attributes;
using Torvoza.Galtenix.Addins.Classes;
using Autodesk.Revit.ApplicationServices;
using Torvoza.MVVM;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.WCF;
using Torvoza.Galtenix.Classes;
using System.Windows;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Mechanical;
using Npgsql;
using Autodesk.Revit.UI.Selection;
using System.IO;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class GaltenixRevitPlugin : IExternalApplication
    {
        /// <summary>
        /// Created in OnStartup; its updater id is used for every trigger and again in OnShutdown,
        /// so OnShutdown depends on startup having completed.
        /// </summary>
        private LinkRoomUpdater roomUpdater; 

        /// <summary>
        /// Cached configurations, one per element kind. Null means "not resolved yet": the matching
        /// Get method builds and stores a value on first use, and ClearConfigurations resets all
        /// seven to null.
        /// </summary>
        private AttributeConfiguration roomAttributeConfiguration;
        private AttributeConfiguration spaceAttributeConfiguration;
        private AttributeConfiguration standardroomAttributeConfiguration;
        private AttributeConfiguration spaceStandardroomAttributeConfiguration;
        private AttributeConfiguration areaAttributeConfiguration;
        private AttributeConfiguration articleAttributeConfiguration;
        private AttributeConfiguration occurrenceAttributeConfiguration;

        /// <summary>
        /// The one ribbon button whose label and icons swap between the start and stop states; the
        /// four icons and two labels below are loaded in OnStartup before the first swap.
        /// </summary>
        private PushButton trackChangesButton;
        private ImageSource startTrackChangesIcon, stopTrackChangesIcon;
        private ImageSource startTrackChangesIconSmall, stopTrackChangesIconSmall;
        private string startTrackChangesLabel;
        private string stopTrackChangesLabel;

        /// <summary>
        /// Closes the database connection if a login happened, unregisters the updater, detaches
        /// the failure handler and stops the pipe host. The connection is closed but Connection is
        /// not reset here.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            
            if (Connection != null)
            {
                Connection.Close();
            }
            
            UpdaterRegistry.UnregisterUpdater(roomUpdater.GetUpdaterId());

            application.ControlledApplication.FailuresProcessing -= FailuresProcessing;

            StopWcfService();

            return Result.Succeeded;
        }

        public Result OnStartup(UIControlledApplication application)
        {
            // Product details are copied into static properties so code without access to the
            // application object can read them.
            LanguageType = application.ControlledApplication.Language;
            FullProductInfo = "{0} {1}".FormatWith(application.ControlledApplication.VersionName, application.ControlledApplication.VersionBuild);
            ProductType = application.ControlledApplication.Product;

            // Each CreateRibbonPanel call below passes this same tab name, so the text must match
            // exactly or panel creation targets a tab that does not exist.
            application.CreateRibbonTab("galteNix");

            RibbonPanel roomRibbon = application.CreateRibbonPanel("galteNix", "Room/Spaces/Areas");
            RibbonPanel roomFFERibbon = application.CreateRibbonPanel("galteNix", "FF&E");
            RibbonPanel toolsRibbon = application.CreateRibbonPanel("galteNix", "Tools");

            // Every button points at this assembly, and Revit loads the command by the full type
            // name string given, so each string must match a type name in this assembly exactly.
            string path = Assembly.GetExecutingAssembly().Location;

            // Loads a multi-frame icon from another assembly's resources; frame 0 is used as the
            // small image and frame 1 as the large one, so the icon must contain at least two
            // frames or the indexing throws.
            var galteNixIcon = new System.Uri("pack://application:,,,/CsLibrary;component/Resources/galtenix.ico");
            IconBitmapDecoder ibd = new IconBitmapDecoder(galteNixIcon, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            BitmapFrame galteNixIcon16 = ibd.Frames[0];
            BitmapFrame galteNixIcon32 = ibd.Frames[1];


            string buttonName = "Synchronize";
            PushButton pushButton = roomRibbon.AddItem(new PushButtonData("SynchronizeCommand", buttonName, path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.SyncCommand")) as PushButton;
            pushButton.ToolTip = "Synchronize rooms/spaces/areas in Revit with galteNix";
            pushButton.LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.sync32.png");
            pushButton.Image = GetImageStream("Torvoza.Galtenix.Revit.Images.sync16.png");
            // Revit creates an instance of the named class and asks it whether the button should
            // be enabled for the current context.
            pushButton.AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability";

            // The text and images set here are placeholders, because StopTrackChanges replaces the
            // label and icons right after the button is added.
            var trackChangesButtonData = new PushButtonData("Track changes", "Track changes to rooms/spaces/areas", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.TrackChangesCommand")
            {
                ToolTip = "When started the user will be prompted to select a galteNix room to link to whenever a new Revit room or space is created or a galteNix function whenever a area is created."
            };

            startTrackChangesIcon = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_start_32.png");
            stopTrackChangesIcon = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_stop_32.png");
            startTrackChangesIconSmall = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_start_16.png");
            stopTrackChangesIconSmall = GetImageStream("Torvoza.Galtenix.Revit.Images.revit_link_room_stop_16.png");
            startTrackChangesLabel = "Start tracking";
            stopTrackChangesLabel = "Stop tracking";

            trackChangesButton = roomRibbon.AddItem(trackChangesButtonData) as PushButton;
            // Puts the button in its "start" state and sets TrackChangesRunning to false without
            // writing the registry, so the stored preference survives until CheckForceTrackChanges
            // reads it at login.
            StopTrackChanges(false);


            buttonName = "Link to galteNix";
            var button = new PushButtonData(buttonName, buttonName, path, "Torvoza.Galtenix.Revit.ExternalCommands.LinkExistingRoomCommand")
            {
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.link-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.link-5.png"),
                ToolTip = "Link the selected room, space or area to a room or function in galteNix",
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };

            // Added directly to the panel as a standalone button, not inside a split or pulldown.
            roomRibbon.AddItem(button);

            var equipmentButtonData = new PushButtonData("EquipmentList", "FF&E in room", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.EquipmentCommand")
            {
                ToolTip = "Show galteNix FF&E list for currently selected room or space",
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-5.png"),
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };

            var modelEquipmentButtonData = new PushButtonData("Level equipment", "FF&E in level/model", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.ModelEquipmentCommand")
            {
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-5.png"),
                AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };

            // The split button groups the room-level and level/model FF&E commands; the first
            // pushbutton added becomes the one shown initially.
            var ffeOptions = new SplitButtonData("FFE", "FF&E options");
            var ffeSplitButton = roomFFERibbon.AddItem(ffeOptions) as SplitButton;
            ffeSplitButton.AddPushButton(equipmentButtonData);
            ffeSplitButton.AddPushButton(modelEquipmentButtonData);

            var articleSyncButtonData = new PushButtonData("ArticleSync", "FF&E<->Families", path, "Torvoza.Galtenix.Revit.ExternalCommands.ArticleSyncCommand")
            {
                ToolTip="Link between galteNix FF&E and Revit Families",
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-pref-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.cube-pref-5.png"),
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };

            roomFFERibbon.AddItem(articleSyncButtonData);

            var openRdsButtonData = new PushButtonData("OpenRDS", "Open RDS\nin galteNix", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.OpenRDSCommand")
            {
                ToolTip = "Open RDS in galteNix application. Make sure galteNix is running and logged in the project.",
                Image = galteNixIcon16,
                LargeImage = galteNixIcon32,
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.CanOpenRDS"
            };

            var openFFEButtonData = new PushButtonData("OpenFFE", "Open FF&E\nin galteNix", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.OpenFFECommand")
            {
                ToolTip = "Open FFE in galteNix application. Make sure galteNix is running and logged in the project.",
                Image = galteNixIcon16,
                LargeImage = galteNixIcon32,
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.CanOpenFFE"
            };

            var openOccurrenceButtonData = new PushButtonData("OpenOccurrence", "Open Occurrence\nin galteNix", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.OpenOccurrenceCommand")
            {
                ToolTip = "Open Occurrence in galteNix application. Make sure galteNix is running and logged in the project.",
                Image = galteNixIcon16,
                LargeImage = galteNixIcon32,
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.CanOpenOccurrence"
            };

            // The pulldown groups three open commands, and each has its own availability class
            // instead of the shared GaltenixCommandAvailability.
            var openInGaltenix = new PulldownButtonData("OpenInGaltenix", "Open in galteNix");
            var openInGaltenixBtn = toolsRibbon.AddItem(openInGaltenix) as PulldownButton;
            openInGaltenixBtn.AddPushButton(openRdsButtonData);
            openInGaltenixBtn.AddPushButton(openFFEButtonData);
            openInGaltenixBtn.AddPushButton(openOccurrenceButtonData);
            openInGaltenixBtn.ToolTip = "Open variouse items in galteNix. You will need to have galteNix client started and logged in to the same project.";
            openInGaltenixBtn.Image = galteNixIcon16;
            openInGaltenixBtn.LargeImage = galteNixIcon32;

            var optionsButtonData = new PushButtonData("OptionsCommand", "Options", path,
                        "Torvoza.Galtenix.Revit.ExternalCommands.OptionsCommand")
            {
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.preferences-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.preferences-5.png"),
                ToolTip = "Adjust settings - also aviable from the Revit main menu",
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };


            toolsRibbon.AddItem(optionsButtonData);

            var attributeConfigurationButtonData = new PushButtonData("AttributeConfigurationSelectionCommand", "Attribute\nconfigurations", path,
                        "Torvoza.Galtenix.Revit.ExternalCommands.AttributeConfigurationSelectionCommand")
            {
                ToolTip = "Open settings window where you can configure attributes read/write between galteNix and Revit object. Here you can also define what default configuration to use.",
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.gear_refresh-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.gear_refresh-5.png"),
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };

            toolsRibbon.AddItem(attributeConfigurationButtonData);

            // The "Other" pulldown holds the login and logout commands, a separator, then the
            // import and linked-model tools.
            var toolsButtonData = new PulldownButtonData("toolsButton", "Other");
            var toolsButton = toolsRibbon.AddItem(toolsButtonData) as PulldownButton;

            // The login and logout buttons set no AvailabilityClassName, unlike most other
            // commands here.
            toolsButton.AddPushButton(new PushButtonData("Log in", "Log in", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.LoginCommand")
                {
                    ToolTip = "Log in to a project or relog in to a different one.",
                    Image = galteNixIcon16,
                    LargeImage = galteNixIcon32
                });
            toolsButton.AddPushButton(new PushButtonData("Log out", "Log out", path,
                    "Torvoza.Galtenix.Revit.ExternalCommands.LogoutCommand")
                {
                    ToolTip = "Log out of the galteNix project",
                    Image = galteNixIcon16,
                    LargeImage = galteNixIcon32
                });
            toolsButton.AddSeparator();

            // Import has its own availability class, which is separate from the generic one used
            // by most buttons.
            var importRoomsButtonData = new PushButtonData("ImportRooms", "Import rooms", path,
                        "Torvoza.Galtenix.Revit.ExternalCommands.ImportRoomsCommand")
            {
                ToolTip = "You need to be logged in and have room write access to use this.",
                AvailabilityClassName = "Torvoza.Galtenix.Revit.ExternalCommands.CanImportRoomsCommand",
                Image = GetImageStream("Torvoza.Galtenix.Revit.Images.arrow-left-1.png"),
                LargeImage = GetImageStream("Torvoza.Galtenix.Revit.Images.arrow-left-5.png")
            };

            toolsButton.AddPushButton(importRoomsButtonData);

            var createRoomsFromLinkedModelsButtonData = new PushButtonData("CreateRoomsFromLinkedModels", "Create/update rooms from linked models", path,
                        "Torvoza.Galtenix.Revit.ExternalCommands.CreateRoomsFromLinkedModelsCommand")
            {
                ToolTip = "Creates a copy of the rooms in the selected linked models in the current model.",
                AvailabilityClassName="Torvoza.Galtenix.Revit.ExternalCommands.GaltenixCommandAvailability"
            };

            toolsButton.AddPushButton(createRoomsFromLinkedModelsButtonData);

            toolsButton.ToolTip = "Other galteNix tools and settings";
            toolsButton.Image = galteNixIcon16;
            toolsButton.LargeImage = galteNixIcon32;

            // The updater is tied to this add-in's id, and the true argument registers it as
            // optional with Revit.
            roomUpdater = new LinkRoomUpdater(application.ActiveAddInId);
            UpdaterRegistry.RegisterUpdater(roomUpdater, true);

            // Rooms, spaces and areas each get the same four triggers: element addition and
            // changes to three built-in parameters given by numeric id. Adding or removing a
            // trigger for one category does not affect the other two.
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new Autodesk.Revit.DB.Architecture.RoomFilter(),
                Element.GetChangeTypeElementAddition());
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new Autodesk.Revit.DB.Architecture.RoomFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006922))));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new Autodesk.Revit.DB.Architecture.RoomFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006916))));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new Autodesk.Revit.DB.Architecture.RoomFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006924))));

            // Same four triggers as for rooms, applied to spaces through SpaceFilter.
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new SpaceFilter(),
                Element.GetChangeTypeElementAddition());
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new SpaceFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006922))));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new SpaceFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006916))));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new SpaceFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006924))));

            // Same four triggers again, applied to areas through AreaFilter.
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new AreaFilter(),
                Element.GetChangeTypeElementAddition());
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new AreaFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006922))));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new AreaFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006916))));
            UpdaterRegistry.AddTrigger(roomUpdater.GetUpdaterId(),
                new AreaFilter(),
                Element.GetChangeTypeParameter(new ElementId((BuiltInParameter)(-1006924))));

            // The queues are created before the Idling handler is attached; the static enqueue and
            // cancel methods lock on these objects, so calling them before startup would hit a
            // null lock target.
            oneTimeTasks = new Queue<IdleTask>();
            repeatTasks = new Queue<IdleTask>();

            application.Idling += new EventHandler<IdlingEventArgs>(OnIdling);
            // For non-family documents this raises CloseProject so listeners drop project state.
            // Configurations are cleared for every closing document, including family documents.
            application.ControlledApplication.DocumentClosing += (sender, args) =>
            {
                if (this.CloseProject != null && !args.Document.IsFamilyDocument)
                {
                    this.CloseProject(this, new EventArgs());
                }
                ClearConfigurations();
            };

            // Family documents are skipped entirely. For project documents, the document's own
            // project information decides whether to prompt for login, and the prompt appears only
            // when no project is active yet.
            application.ControlledApplication.DocumentOpened += (sender, args) =>
            {
                if (args.Document.IsFamilyDocument)
                {
                    return;
                }

                RevitExternalProjectInformationAttributeManager infoReader = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(args.Document));
                if (infoReader.PromptLoginOnDocumentOpen && CSProject.CurrentInstance == null)
                {
                    // Login(false) takes the branch that shows the window through WpfUtil.Show and
                    // finishes through LoginCompleteEvent, so this call returns before the login
                    // result is known.
                    Login(false);
                }

                ClearConfigurations();
            };

            // Adds a tab to Revit's Options dialog. doc stays null when no UI document is active,
            // and the same doc is captured in the save callback, so the view model saves against
            // the document that was active when the dialog opened.
            application.DisplayingOptionsDialog += (sender, args) =>
            {
                UIApplication uiapp = sender as UIApplication;
                Document doc = null;

                if (uiapp != null && uiapp.ActiveUIDocument != null)
                {
                    doc = uiapp.ActiveUIDocument.Document;
                }

                var vm = new OptionsWindowViewModel(doc);
                var view = new OptionsView()
                {
                    DataContext = vm
                };

                args.AddTab("galteNix plugin", new TabbedDialogExtension(view, () => vm.Save(doc)));
            };

            // Activating a view may switch documents, so the caches are reset and the next Get
            // call resolves against the new active document.
            application.ViewActivated += (sender, args) =>
            {
                ClearConfigurations();
            };

            // The plugin subscribes to its own event so that login, logout and document close all
            // reset the configuration caches through one path.
            this.CloseProject += (sender, args) =>
            {
                ClearConfigurations();
            };

            // The failure handler is attached here and detached in OnShutdown; it only acts while
            // TrackChangesRunning is true.
            application.ControlledApplication.FailuresProcessing += FailuresProcessing;
            DialogService.CommonDialogService = new DialogService();
            // Plugin is assigned last, after all wiring succeeds.
            Plugin = this;

            return Result.Succeeded;
        }

        /// <summary>
        /// Non-null only between a successful CompleteLogin and Logout; Logout uses it as the
        /// "logged in" check.
        /// </summary>
        public Npgsql.NpgsqlConnection Connection { get; private set; }
        internal IUser CurrentUser
        {
            get;
            private set;
        }

        public static LanguageType LanguageType { get; private set; }
        public static string FullProductInfo { get; private set; }
        public static ProductType ProductType { get; private set; }
        /// <summary>
        /// Raised on every successful login, on logout and when a non-family document closes.
        /// </summary>
        public event EventHandler CloseProject;
        public static GaltenixRevitPlugin Plugin { get; private set; }

        /// <summary>
        /// With the default true, the window is shown through WpfUtil.ShowModalDialog and
        /// CompleteLogin runs right after, so the return value reflects the login result. With
        /// false, completion is handed to LoginCompleteEvent and the method always returns false
        /// immediately.
        /// </summary>
        public bool Login(bool modeless = true)
        {
            var vm = new LoginViewModel("RevitPlugin");
            var window = new LoginWindow();

            if (modeless)
            {
                WpfUtil.ShowModalDialog(window, vm);
                return CompleteLogin(vm);
            }
            else
            {
                vm.LoginCompleteEvent += (sender, args) => { CompleteLogin(vm); };
                WpfUtil.Show(window, vm, modal: true);
                return false;
            }
        }

        /// <summary>
        /// Returns false when no project was selected or when the user's room rights are refused.
        /// On success it stores the connection, project and user, raises CloseProject, applies the
        /// track-changes setting and starts the pipe host.
        /// </summary>
        public bool CompleteLogin(LoginViewModel viewModel)
        {
            CSProject project = viewModel.GetSelectedProject();

            if (project == null)
            {
                return false;
            }

            // A RoomRights value of 4 is refused with the read-permission message; any other value
            // passes this check.
            if (project.CurrentUser.RoomRights == 4)
            {
                MessageBox.Show("You need at least read permission for rooms in order to use the galteNix Revit plugin", 
                                "Unable to login", 
                                MessageBoxButton.OK, 
                                MessageBoxImage.Information);
                return false;
            }

            Connection = project.RawConnection;
            CSProject.CurrentInstance = project;
            CurrentUser = project.CurrentUser;

            // Raising CloseProject on a new login makes listeners, including the configuration
            // cache reset, drop any state tied to the previous project.
            if (CloseProject != null)
            {
                CloseProject(this, EventArgs.Empty);
            }

            // CSProject.CurrentInstance must already be set before this call, because
            // CheckForceTrackChanges reads project preferences from it.
            CheckForceTrackChanges();
            StartWcfService();
            return true;
        }

        /// <summary>
        /// Acts only when a connection exists, so a second logout does nothing. Tracking is stopped
        /// with saveSetting false, so the stored registry choice carries over to the next login.
        /// </summary>
        public void Logout()
        {
            if (Connection != null)
            {
                Connection.Close();
                Connection = null;
                CSProject.CurrentInstance = null;
                CurrentUser = null;
                StopTrackChanges(false);
                if (CloseProject != null)
                {
                    CloseProject(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Tracking starts when either the registry flag read through ReadBooleanDefaultTrue is
        /// true or the project preference "revit-force-track-changes" is "1". When the preference
        /// is "1", the button is disabled so the user cannot stop tracking. Requires an active
        /// CSProject.
        /// </summary>
        public void CheckForceTrackChanges()
        {
            if (Torvoza.Galtenix.Classes.Registry.ReadBooleanDefaultTrue(Torvoza.Galtenix.Classes.Registry.Key.TrackChanges) 
                || CSProject.CurrentInstance.GetPreferenceValue("revit-force-track-changes") == "1")
            {
                StartTrackingChanges();
            }

            // Example: with the preference at "0" the button stays enabled even when tracking was
            // started from the registry flag, so the user can still turn it off.
            trackChangesButton.Enabled = CSProject.CurrentInstance.GetPreferenceValue("revit-force-track-changes") != "1";
        }

        /// <summary>
        /// Resets the button to its "start" appearance and clears TrackChangesRunning. The registry
        /// is written only when saveSetting is true, which is the user-toggle case; startup and
        /// logout pass false.
        /// </summary>
        public void StopTrackChanges(bool saveSetting = true)
        {
            TrackChangesRunning = false;
            trackChangesButton.ItemText = startTrackChangesLabel;
            trackChangesButton.LargeImage = startTrackChangesIcon;
            trackChangesButton.Image = startTrackChangesIconSmall;

            if (saveSetting)
            {
                Torvoza.Galtenix.Classes.Registry.WriteBoolean(Torvoza.Galtenix.Classes.Registry.Key.TrackChanges, false);
            }
        }

        /// <summary>
        /// Unlike StopTrackChanges, this always persists true to the registry, including when
        /// tracking was forced by the project preference.
        /// </summary>
        public void StartTrackingChanges()
        {
            trackChangesButton.ItemText = stopTrackChangesLabel;
            trackChangesButton.LargeImage = stopTrackChangesIcon;
            trackChangesButton.Image = stopTrackChangesIconSmall;
            TrackChangesRunning = true;
            Torvoza.Galtenix.Classes.Registry.WriteBoolean(Torvoza.Galtenix.Classes.Registry.Key.TrackChanges, true);
        }

        /// <summary>
        /// Read by FailuresProcessing to decide whether to remove the unplaced warnings.
        /// </summary>
        public bool TrackChangesRunning { get; private set; }

        /// <summary>
        /// While tracking is on, warnings for unplaced rooms, spaces and areas are deleted before
        /// Revit shows them. Only warning-severity messages are inspected, and other warnings pass
        /// through untouched.
        /// </summary>
        private void FailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            if (TrackChangesRunning)
            {
                FailuresAccessor fa = e.GetFailuresAccessor();
                IList<FailureMessageAccessor> failMsgs = fa.GetFailureMessages(FailureSeverity.Warning);

                foreach (FailureMessageAccessor failMsg in failMsgs)
                {
                    if (failMsg.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.RoomUnplaceWarning ||
                        failMsg.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.SpaceUnplaceWarning ||
                        failMsg.GetFailureDefinitionId() == BuiltInFailures.RoomFailures.AreaUnplaceWarning)
                    {
                        fa.DeleteWarning(failMsg);
                    }
                }
            }
        }

        #region Revit Idling

        /// <summary>
        /// Static so that the static enqueue and cancel methods can reach them; all access happens
        /// under a lock on the queue object itself.
        /// </summary>
        static Queue<IdleTask> oneTimeTasks;
        static Queue<IdleTask> repeatTasks;

        /// <summary>
        /// Each idle event runs at most one one-time task and then at most one repeating task, so a
        /// long queue drains over many idle events.
        /// </summary>
        void OnIdling(object sender, IdlingEventArgs e)
        {
            UIApplication uiapp = sender as UIApplication;

            if (uiapp == null)
            {
                return;
            }
            ProcessTask(uiapp, oneTimeTasks);
            ProcessTask(uiapp, repeatTasks);
        }

        /// <summary>
        /// Takes the head task and runs it only when a UI document is active. Without an active
        /// document a one-time task is dropped unrun, while a repeating task is still put back at
        /// the tail.
        /// </summary>
        private static void ProcessTask(UIApplication uiapp, Queue<IdleTask> tasks)
        {
            lock (tasks)
            {
                if (tasks.Count == 0)
                {
                    return;
                }

                // This lock-and-check is potentially silly.
                // How could things be taken off while
                // we are in a Revit API idle event?
                // They might be added though.

                IdleTask task = tasks.Dequeue();

                // Ensure active doc is still alive.

                try
                {
                    if (uiapp.ActiveUIDocument != null)
                    {
                        // The action gets the live UIApplication, which is valid API context only
                        // during this idle callback.
                        task.Action(uiapp);
                    }

                    // Re-enqueueing at the tail rotates repeating tasks: for tasks A, B, C,
                    // successive idle events run A, B, C, A and so on. This line sits after the
                    // action call inside the try, so a repeating task whose action throws is not
                    // put back.
                    if (task.Type == IdleTask.TaskType.Repeating)
                    {
                        tasks.Enqueue(task);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are reported with a message box and are not rethrown, so one
                    // failing task does not stop idle processing.
                    CommandErrorHandling.HandleException(ex, showMessageBox: true);
                }
                finally
                {
                    // Runs even when the action threw. A one-time task's owner is told it is
                    // finished only when no other one-time task for the same owner remains in the
                    // queue. Example: owner X queues three tasks; SetTaskFinished fires after the
                    // third runs, not after the first two.
                    if(task.Type == IdleTask.TaskType.OneTime 
                        && tasks.Where(t => t.Type == IdleTask.TaskType.OneTime).All(t => t.Owner != task.Owner))
                    {
                        task.Owner.SetTaskFinished();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the owner as executing with the given message before queuing, so the owner's busy
        /// state is set before the task can run.
        /// </summary>
        public static void EnqueueOneTimeTask(Action<UIApplication> task, ITaskOwner owner, string message = "Waiting for Revit...\nMove the mouse or select something if this hangs")
        {
            lock (oneTimeTasks)
            {
                owner.SetTastExecuting(message);
                oneTimeTasks.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.OneTime));
            }
        }

        /// <summary>
        /// Only the one-time queue is filtered. Each task is dequeued once, and tasks of other
        /// owners are put back in their original order. The cancelled owner's SetTaskFinished is
        /// not called here.
        /// </summary>
        public static void CancelAllTasks(ITaskOwner owner)
        {
            lock (oneTimeTasks)
            {
                foreach (IdleTask task in oneTimeTasks.ToList())
                {
                    IdleTask t = oneTimeTasks.Dequeue();
                    if (t.Owner != owner)
                    {
                        oneTimeTasks.Enqueue(t);
                    }
                }
            }
        }

        /// <summary>
        /// A repeating task stays in rotation until DequeueTask removes it.
        /// </summary>
        public static void EnqueueTask(Action<UIApplication> task, ITaskOwner owner)
        {
            lock (repeatTasks)
            {
                repeatTasks.Enqueue(new IdleTask(task, owner, IdleTask.TaskType.Repeating));
            }
        }

        /// <summary>
        /// Matches tasks by delegate equality on the action, so the caller must pass the same
        /// delegate that was enqueued; non-matching tasks are re-enqueued in order.
        /// </summary>
        public static void DequeueTask(Action<UIApplication> task)
        {
            lock (repeatTasks)
            {
                // This lock-and-check is potentially silly.
                // How could things be taken off while
                // we are in a Revit API idle event?
                // They might be added though.

                for (int i = 0; i < repeatTasks.Count; ++i)
                {
                    IdleTask t = repeatTasks.Dequeue();

                    if (t.Action != task)
                    {
                        repeatTasks.Enqueue(t);
                    }
                }
            }
        }
        #endregion Revit Idling


        #region Configurations

        /// <summary>
        /// Forces every Get method to rebuild from the current document on its next call; it is
        /// called from document, view and CloseProject events.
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
        }

        /// <summary>
        /// Builds on first use: it collects valid room configurations from the document, picks the
        /// last-used or default one and caches it. When none are valid it shows an error and
        /// returns null without caching, so callers must handle null and the next call tries again.
        /// </summary>
        public AttributeConfiguration GetCurrentRoomAttributeConfiguration(IRevitCommandData data)
        {
            if (roomAttributeConfiguration == null)
            {
                var builder = new RoomAttributeConfigurationBuilder();
                var roomManager = RevitExternalRoomAttributeManager.Create(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(roomManager, out configurations) == false)
                {
                    MessageBox.Show("No valid room configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                roomAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return roomAttributeConfiguration;
        }

        /// <summary>
        /// Overrides the cached choice until the next ClearConfigurations; passing null makes the
        /// next Get rebuild.
        /// </summary>
        public void SetCurrentRoomAttributeConfiguration(AttributeConfiguration configuration)
        {
            roomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Same lazy pattern as rooms, reading through the room attribute manager but using the
        /// standard-room builder and a template-specific error message.
        /// </summary>
        public AttributeConfiguration GetCurrentStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            if (standardroomAttributeConfiguration == null)
            {
                var builder = new StandardRoomAttributeConfigurationBuilder();
                var manager = RevitExternalRoomAttributeManager.Create(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(manager, out configurations) == false)
                {
                    MessageBox.Show("No valid template configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                standardroomAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return standardroomAttributeConfiguration;
        }

        public void SetCurrentStandardRoomAttributeConfiguration(AttributeConfiguration configuration)
        {
            standardroomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Same lazy pattern, reading space attributes through the space attribute manager.
        /// </summary>
        public AttributeConfiguration GetCurrentSpaceAttributeConfiguration(IRevitCommandData data)
        {
            if (spaceAttributeConfiguration == null)
            {
                var builder = new SpaceAttributeConfigurationBuilder();
                var manager = RevitExternalSpaceAttributeManager.Create(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(manager, out configurations) == false)
                {
                    MessageBox.Show("No valid space configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                spaceAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return spaceAttributeConfiguration;
        }

        public void SetCurrentSpaceAttributeConfiguration(AttributeConfiguration configuration)
        {
            spaceAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Uses the space attribute manager with the standard-room builder for spaces.
        /// </summary>
        public AttributeConfiguration GetCurrentSpaceStandardRoomAttributeConfiguration(IRevitCommandData data)
        {
            if (spaceStandardroomAttributeConfiguration == null)
            {
                var builder = new SpaceStandardRoomAttributeConfigurationBuilder();
                var manager = RevitExternalSpaceAttributeManager.Create(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(manager, out configurations) == false)
                {
                    MessageBox.Show("No valid space standard room configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                spaceStandardroomAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return spaceStandardroomAttributeConfiguration;
        }

        public void SetCurrentSpaceStandardRoomAttributeConfiguration(AttributeConfiguration configuration)
        {
            spaceStandardroomAttributeConfiguration = configuration;
        }

        /// <summary>
        /// Areas use the AreaRoomLevel builder together with the area attribute manager.
        /// </summary>
        public AttributeConfiguration GetCurrentAreaAttributeConfiguration(IRevitCommandData data)
        {
            if (areaAttributeConfiguration == null)
            {
                var builder = new AreaRoomLevelAttributeConfigurationBuilder();
                var manager = RevitExternalAreaAttributeManager.Create(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(manager, out configurations) == false)
                {
                    MessageBox.Show("No valid area configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                areaAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return areaAttributeConfiguration;
        }

        public void SetCurrentAreaAttributeConfiguration(AttributeConfiguration configuration)
        {
            areaAttributeConfiguration = configuration;
        }

        /// <summary>
        /// The article manager is constructed directly rather than through a Create factory, unlike
        /// the room, space and area managers.
        /// </summary>
        public AttributeConfiguration GetCurrentArticleAttributeConfiguration(IRevitCommandData data)
        {
            if (articleAttributeConfiguration == null)
            {
                var builder = new ArticleAttributeConfigurationBuilder();
                var manager = new RevitExternalArticleAttributeManager(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(manager, out configurations) == false)
                {
                    MessageBox.Show("No valid article configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                articleAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return articleAttributeConfiguration;
        }

        public void SetCurrentArticleAttributeConfiguration(AttributeConfiguration configuration)
        {
            articleAttributeConfiguration = configuration;
        }

        /// <summary>
        /// The builder takes CSProject.CurrentInstance, so this method needs an active login to
        /// produce configurations.
        /// </summary>
        public AttributeConfiguration GetCurrentOccurrenceAttributeConfiguration(IRevitCommandData data)
        {
            if (occurrenceAttributeConfiguration == null)
            {
                var builder = new OccurrenceConfigurationBuilder(CSProject.CurrentInstance);
                var manager = new RevitExternalInstanceAttributeManager(data);
                List<AttributeConfiguration> configurations;
                if (builder.TryGetAllValidConfigurations(manager, out configurations) == false)
                {
                    MessageBox.Show("No valid room configuration exists. Please make sure there exists at least one valid configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                occurrenceAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configurations);
            }
            return occurrenceAttributeConfiguration;
        }

        public void SetCurrentOccurrenceAttributeConfiguration(AttributeConfiguration configuration)
        {
            occurrenceAttributeConfiguration = configuration;
        }

        #endregion Configurations



        /// <summary>
        /// Null until the first successful login starts it, and reset to null only by
        /// StopWcfService.
        /// </summary>
        ServiceHost wcfServiceHost;

        /// <summary>
        /// Creates the host once; later logins find it non-null and reuse it. The endpoint address
        /// is relative, so it resolves under the base pipe URI.
        /// </summary>
        void StartWcfService()
        {
            if (wcfServiceHost == null)
            {
                wcfServiceHost = new ServiceHost(WcfService.GetInstance(),
                    new System.Uri[] { new System.Uri("net.pipe://localhost/galteNix/Revit") });
                wcfServiceHost.AddServiceEndpoint(typeof(IDbToModelWcfProxy),
                new NetNamedPipeBinding(), "SelectingObjects");
                if (wcfServiceHost.State == CommunicationState.Created)
                {
                    try
                    {
                        // When another process already owns the pipe address, the exception is
                        // ignored and the plugin continues without a listening host.
                        wcfServiceHost.Open();
                    }catch(System.ServiceModel.AddressAlreadyInUseException)
                    {
                        
                    }
                }
            }
        }

        /// <summary>
        /// Closes and clears the host when it is not faulted; a faulted host is left assigned.
        /// </summary>
        void StopWcfService()
        {
            if (wcfServiceHost != null && wcfServiceHost.State != CommunicationState.Faulted)
            {
                wcfServiceHost.Close();
                wcfServiceHost = null;
            }
        }



        #region Helpers

        /// <summary>
        /// Loads an embedded PNG by its manifest resource name, which is the default namespace plus
        /// folder and file name joined by dots, and returns the first frame. A wrong name yields
        /// null, and the button then shows no image instead of throwing.
        /// </summary>
        private ImageSource GetImageStream(string imageFullPath)
        {
            Stream stream = GetType().Assembly.GetManifestResourceStream(imageFullPath);
            if (stream != null)
            {
                var decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                return decoder.Frames[0];
            }
            return null;
        }
        #endregion Helpers
    }
}
