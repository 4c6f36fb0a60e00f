/*
 * Builds the settings menu for the current user as one list of item view models, each with a title
 * and group and an action, a command, or read and write delegates over user preferences. The
 * constructor builds the list once. Every read filters it again, first by each item's permission
 * checks and by whether its command can execute, then splits it into user and admin views by
 * whether the item carries a HasAdminRole check. Settings that take effect only after a restart
 * set ShowRestartMessage and raise change notification. The ArchiCAD commands call back to
 * re-announce both lists. Admin dialogs are opened by publishing request events on the global
 * messenger.
 */
namespace Galtenix.Client.Shell.Backdoor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Media;
    using System.Windows;
    using System.Windows.Input;
    using Backdoor;
    using Desktop.Common;
    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.Dialogs.Password;
    using Desktop.Common.Events;
    using Desktop.Common.Registry;
    using Domain;
    using global::Ifc.IfcEngine;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.Helpers;
    using Infrastructure.Preferences;
    using Integration.Concepts.ConnectionStatus;
    using Frontend.Controls.WPF;
    using Frontend.Infrastructure.Notification;
    using static Frontend.Infrastructure.Notification.Messenger;
    using Frontend.WPF.ClientConfiguration;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.Services;
    using Frontend.WPF.ViewModel;
    using Integration.Office;
    using Languages;
    using Torvoza.Galtenix.AddOns.ArchiCAD;

    internal class SettingsMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds every item built for this menu, including ones the current user may not see;
        /// visibility is decided each time Entries is read, not when an item is added.
        /// </summary>
        private readonly IList<ISettingsMenuItemViewModel> entries;
        private readonly IUser user;
        private readonly IUserPreferenceService userPreferenceService;
        private readonly IDbPreferenceService dbPreferenceService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly ISupportedLanguagesHelper supportedLanguagesHelper;
        private readonly ICurrentSpreadSheetWrapper currentSpreadSheetWrapper;
        /// <summary>
        /// Used only to supply the relative project registry key written into the window-placement
        /// delete list.
        /// </summary>
        private readonly IAppSettings appSettings;

        /// <summary>
        /// Fields are assigned before BuildMenuEntries runs because the builder reads them, for
        /// example the language map and the user passed to the permission checks.
        /// </summary>
        public SettingsMenuViewModel(
            Desktop.Common.Commands.ICommandFactory commandFactory,
            IUser user,
            IUserPreferenceService userPreferenceService,
            IDbPreferenceService dbPreferenceService,
            IMessageBoxService messageBoxService,
            IExternalDataSourceRegistry dataSourceRegistry,
            ISupportedLanguagesHelper supportedLanguagesHelper,
            ICurrentSpreadSheetWrapper currentSpreadSheetWrapper,
            IAppSettings appSettings)
        {
            this.user = user;
            this.userPreferenceService = userPreferenceService;
            this.dbPreferenceService = dbPreferenceService;
            this.messageBoxService = messageBoxService;
            this.dataSourceRegistry = dataSourceRegistry;
            this.supportedLanguagesHelper = supportedLanguagesHelper;
            this.currentSpreadSheetWrapper = currentSpreadSheetWrapper;
            this.appSettings = appSettings;

            this.entries = this.BuildMenuEntries(commandFactory);

            // The admin website item is added only when the database preference is non-empty at
            // construction, and it goes at the end of the list. Its HasAdminRole check puts it in
            // AdminEntries rather than UserEntries.
            if (!string.IsNullOrEmpty(dbPreferenceService.GetPreference<string>("admin-website-url")))
            {
                this.entries.Add(new ClickableSettingMenuItemViewModel(o => this.OpenAdminWebsiteUrl())
                {
                    GroupTitle = Language.GetLang("LANG_PROJECT_DATABASE_ADMIN"),
                    Title = Language.GetLang("LANG_LINK_TO_ADMIN_WEBSITE"),
                    StaticPermissionChecks = { new HasAdminRole(user) }
                });
            }
        }

        /// <summary>
        /// The view binds to this to show a restart hint; ShowRestartGaltenixInfo sets it to true
        /// and this class does not clear it.
        /// </summary>
        public bool ShowRestartMessage { get; set; }

        public IEnumerable<ISettingsMenuItemViewModel> UserEntries
        {
            get
            {
                // Keeps the filtered entries whose permission checks hold no HasAdminRole, tested
                // with the Empty extension; the Where is deferred, so each enumeration runs every
                // filter again.
                return this.Entries.Where(e =>
                {
                    return e.StaticPermissionChecks.OfType<HasAdminRole>().Empty<HasAdminRole>();
                });
            }
        }

        public IEnumerable<ISettingsMenuItemViewModel> AdminEntries
        {
            get
            {
                // Takes the filtered entries that carry at least one HasAdminRole check, so an
                // item appears here only if it also passed the permission and CanExecute filter in
                // Entries.
                return this.Entries
                    .Where(e => e.StaticPermissionChecks.OfType<HasAdminRole>().Any());
            }
        }

        private IEnumerable<ISettingsMenuItemViewModel> Entries
        {
            get
            {
                // An item stays visible only while its static permission checks report
                // HasPermissions and its command can execute with a null parameter; both are asked
                // again on every enumeration.
                return this.entries.Where(e =>
                    e.StaticPermissionChecks.HasPermissions &&
                    e.Command.CanExecute(null));
            }
        }

        private List<ISettingsMenuItemViewModel> BuildMenuEntries(ICommandFactory commandFactory)
        {
            // Each Read and Write helper is called here only to create a delegate, so a stored
            // preference is read when the item invokes that delegate, not now. The image height is
            // the exception: its current value is read once at build time, with 800 as the
            // default.
            return new List<ISettingsMenuItemViewModel>
            {
                // USER --> change my password 
                new ClickableSettingMenuItemViewModel(o => this.ShowChangePasswordDialog())
                {
                    // User-setting items carry no permission checks, so they land in UserEntries
                    // whenever their command can execute.
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_CHANGE_PASSWORD")
                },

                new ChooseLanguageSettingMenuItemViewModel(this.supportedLanguagesHelper.GaltenixClientLanguageCodeToCultureInfoMap,
                                                                                        this.ReadLanguageFromRegitry(),
                                                                                        this.WriteLanguageToRegitry())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_LANGUAGE"),
                },

                new CheckBoxSettingMenuItemViewModel(this.ReadConfirmOnExitFromRegitry(), this.WriteConfirmOnExitToRegitry())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_CONFIRM_ON_EXIT")
                },

                new CheckBoxSettingMenuItemViewModel(this.ReadSkipAddRoomVerificationFromRegitry(), this.WriteSkipAddRoomVerificationToRegitry())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_SKIP_ROOM_ADD_VERIFICATION")
                },

                new ChooseSendReportByEmailSettingMenuItemViewModel(this.ReadSendReportByEmailFromRegitry(), this.WriteSendReportByEmailToRegitry())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_SEND_REPORT_BY_EMAIL"),
                },

                new SetTargetExcelWriterSettingViewModel(this.userPreferenceService, this.currentSpreadSheetWrapper)
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_DEFAULT_EXCEL_TARGET")
                },

                new ClickableSettingMenuItemViewModel(o => this.MarkDeleteUserSettingsFromRegistry())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_DELETE_USER_SETTINGS_FROM_REGISTRY")
                },

                new ClickableSettingMenuItemViewModel(o => this.MarkDeleteUserWindowPlacementFromRegistry())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_DELETE_USER_WINDOW_PLACEMENT_FROM_REGISTRY")
                },

                new ClickableSettingMenuItemViewModel(o => this.DeleteLocalIfcFilesForAllProjects())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_DELETE_ALL_LOCAL_IFC_FILES")
                },

                // USER --> import 
                new NumericValueSettingMenuItemViewModel(i => this.SetImageMaxHeightPreference(i), userPreferenceService.GetPreference<int>(Registry.Key.ExportImageSize.RegistryKey, 800))
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_SETIMPORTEDIMAGESMAXHEIGHT"),
                    ToolTip = Language.GetLang("LANG_TOOLTIP_SETIMPORTEDIMAGESMAXHEIGHT"),
                },

                new ClickableSettingMenuItemViewModel(o => this.ClearCache())
                {
                    GroupTitle = Language.GetLang("LANG_USER_SETTINGS"),
                    Title = Language.GetLang("LANG_RESET_CACHE"),
                    ToolTip = Language.GetLang("LANG_RESET_CACHE_TOOLTIP"),
                },

                // ADDINS --> install revit plugin  
                new ClickableSettingMenuItemViewModel(commandFactory.Create<InstallRevitPluginCommand>())
                {
                    GroupTitle = Language.GetLang("LANG_ADDINS"),
                    Title = Language.GetLang("LANG_INSTALL_REVIT_PLUGIN")
                },

                // ADDINS --> uninstall revit plugin 
                new ClickableSettingMenuItemViewModel(commandFactory.Create<UninstallRevitPluginCommand>())
                {
                    GroupTitle = Language.GetLang("LANG_ADDINS"),
                    Title = Language.GetLang("LANG_UNINSTALL_REVIT_PLUGIN"),
                },

                // ADDINS --> install ArchiCAD Add-On
                new ClickableSettingMenuItemViewModel(new InstallArchicadCommand(this.RefreshEntries()))
                {
                    // Both ArchiCAD commands receive the RefreshEntries callback; when they invoke
                    // it, both entry lists are announced as changed, so bindings re-run the
                    // CanExecute filter.
                    GroupTitle = Language.GetLang("LANG_ADDINS"),
                    Title = Language.GetLang("LANG_INSTALL_ARCHICAD_PLUGIN")
                },

                // ADDINS --> uninstall ArchiCAD Add-On
                new ClickableSettingMenuItemViewModel(new UnInstallArchicadCommand(this.RefreshEntries()))
                {
                    GroupTitle = Language.GetLang("LANG_ADDINS"),
                    Title = Language.GetLang("LANG_UNINSTALL_ARCHICAD_PLUGIN"),
                },

                // ADMIN --> Dynamic Room Properties 
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestRdsDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_RFP_WINDOW"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteRoomPermission(this.user) }
                },

                // ADMIN --> Dynamic Functional Program Properties 
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestFunctionProgramDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_FP_WINDOW"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteRoomPermission(this.user) }
                },

                // ADMIN --> Dynamic Equipment Properties
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestArticleDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_ARTICLE_WINDOW"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteEquipmentPermission(this.user) }
                },

                // ADMIN --> Dynamic Equipment Occurrence Properties
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestOccurrenceDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_ARTICLE_OCCURRENCE_WINDOW"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteEquipmentPermission(this.user) }
                },

                // ADMIN --> Dynamic Purchase Properties 
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestProcurementDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_PURCHASE_WINDOWS"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteTenderPermission(this.user) }
                },

                // ADMIN --> Dynamic System Properties
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestSystemDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_SYSTEM_WINDOW"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteSystemPermission(this.user) }
                },

                // ADMIN --> Dynamic Report Properties 
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestReportDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_REPORTS"),
                    StaticPermissionChecks = { new HasAdminRole(this.user) }
                },

                // ADMIN --> Dynamic Reference Properties 
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestMidafenDynGuiEditorDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_DYNAMIC_GUI"),
                    Title = Language.GetLang("LANG_MIDAFEN_SHORT"),
                    StaticPermissionChecks = { new HasAdminRole(this.user) }
                },

                // ADMIN --> project preferences
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestAdminSettingsDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_PROJECT_DATABASE_ADMIN"),
                    Title = Language.GetLang("LANG_PREFERENCES"),
                    StaticPermissionChecks = { new HasAdminRole(this.user) }
                },

                // ADMIN --> Configure Excel Exports 
                new ClickableSettingMenuItemViewModel(o => GlobalMessenger.Publish(new RequestExcelExportDialog()))
                {
                    // This request is published on its own, unlike the dialogs opened through
                    // ShowExternalSettingDialog, so the IFC connection is not closed and the cache
                    // is not cleared around it.
                    GroupTitle = Language.GetLang("LANG_PROJECT_DATABASE_ADMIN"),
                    Title = Language.GetLang("LANG_CONFIGURE_EXCEL_EXPORTS"),
                    StaticPermissionChecks = { new HasAdminRole(this.user) }
                },

                // ADMIN --> default article view filter
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestArticleViewFilterDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_PROJECT_DATABASE_ADMIN"),
                    Title = Language.GetLang("LANG_ARTICLE_VIEW"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteEquipmentPermission(this.user) }
                },

                // ADMIN --> default Room view filter
                new ClickableSettingMenuItemViewModel(o => this.ShowExternalSettingDialog<RequestRdsRoomViewFilterDialog>())
                {
                    GroupTitle = Language.GetLang("LANG_PROJECT_DATABASE_ADMIN"),
                    Title = Language.GetLang("LANG_RFP_VIEW_FILTER_EDITOR"),
                    StaticPermissionChecks = { new HasAdminRole(this.user), new HasAtLeastWriteRoomPermission(this.user) }
                },
            };
        }

        /// <summary>
        /// Writes the value from the numeric item back to the same registry key that seeded the
        /// item, whose default was 800.
        /// </summary>
        private void SetImageMaxHeightPreference(int i)
        {
            this.userPreferenceService.SetUserPreferenceValue(Registry.Key.ExportImageSize.RegistryKey, i);
        }

        /// <summary>
        /// Returns a callback instead of notifying at once. Raising change notification for both
        /// properties makes bindings enumerate them again, which re-runs the permission and
        /// CanExecute filters in Entries.
        /// </summary>
        private Action RefreshEntries()
        {
            return () => 
            {
                this.Notify(() => UserEntries); 
                this.Notify(() => AdminEntries); 
            };
        }

        /// <summary>
        /// Publishes three events in order: close the IFC connection, request the dialog of type
        /// TDialogType, then clear the cache. The new() constraint lets the request be created with
        /// its parameterless constructor, and no data is set on it.
        /// </summary>
        private void ShowExternalSettingDialog<TDialogType>() where TDialogType : class, new()
        {
            GlobalMessenger.Publish(new CloseIfcConnectionEvent());
            GlobalMessenger.Publish(new TDialogType());
            GlobalMessenger.Publish(CacheClearEvent.Empty);
        }

        private void ClearCache()
        {
            // The wait cursor covers every step. After the cache clear event, the code forces a
            // blocking collection of generations 0 through 2, and the asterisk sound marks the
            // end.
            using (new WaitCursor())
            {
                GlobalMessenger.Publish(CacheClearEvent.Empty);
                GC.Collect(2, GCCollectionMode.Forced, true);
                SystemSounds.Asterisk.Play();
            }
        }

        private void OpenAdminWebsiteUrl()
        {
            // The URL is read again at click time instead of reusing the value checked in the
            // constructor, and an empty value now just returns.
            var projectWebSiteUrl = this.dbPreferenceService.GetPreference<string>("admin-website-url");
            if (string.IsNullOrEmpty(projectWebSiteUrl))
            {
                return;
            }

            try
            {
                // Any exception from starting the process is caught and dropped, so a failed
                // launch gives the user no message.
                Process.Start(projectWebSiteUrl);
            }  
            catch (Exception)
            {
            }
        }

        private void ShowChangePasswordDialog()
        {
            // The dialog is shown modally with a view model built for the current user; the
            // message box service is passed through for its prompts.
            var dialog = new ChangePasswordDialog();
            var viewModel = new ChangeRegularPasswordDialogViewModel(dialog, this.user, this.messageBoxService);
            DialogHelper.StaticShowModalDialog(dialog, viewModel);
        }

        private Func<object> ReadLanguageFromRegitry()
        {
            return () =>
            {
                // Reads the stored code, defaulting to the two-letter ISO name of the current UI
                // culture, then rewrites a few codes: "nb" and "nn" become "no", "se" becomes
                // "sv", "da" becomes "dk". For example, with nothing stored and a Danish UI the
                // default "da" is returned as "dk". Any other code, such as "de", passes through
                // unchanged.
                string langCode = (string)this.userPreferenceService.GetPreference("Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

                if (langCode == "nb" || langCode == "nn")
                {
                    langCode = "no";
                }
                else if (langCode == "se")
                {
                    langCode = "sv";
                }
                else if (langCode == "da")
                {
                    langCode = "dk";
                }

                return langCode;
            };
        }

        private Action<object> WriteLanguageToRegitry()
        {
            return languageMenuItem =>
            {
                // The selected value must be a LanguageMenuItem for this cast. Its LanguageCode is
                // stored, and then a restart is flagged.
                this.userPreferenceService.SetUserPreferenceValue("Language", ((LanguageMenuItem)languageMenuItem).LanguageCode);
                this.ShowRestartGaltenixInfo();
            };
        }

        private Func<object> ReadSendReportByEmailFromRegitry()
        {
            return () =>
            {
                // Returns a three-state value: null when nothing is stored, which is the default
                // passed here, otherwise true or false.
                bool? currentValue = this.userPreferenceService.GetPreferenceNullableBool("SendReportByEmail", null);
                return currentValue;
            };
        }

        private Action<object> WriteSendReportByEmailToRegitry()
        {
            return sendReportByEmailMenuItem =>
            {
                // A null RegistryValue removes the user project preference, so a later read falls
                // back to null; any other value is stored as given. Both paths flag a restart.
                var currentValue = ((SendReportByEmailMenuItem)sendReportByEmailMenuItem).RegistryValue;
                if (currentValue == null)
                {
                    this.userPreferenceService.DeleteUserProjectPreference("SendReportByEmail");
                }
                else
                {
                    this.userPreferenceService.SetUserProjectPreferenceValue("SendReportByEmail", currentValue);
                }

                this.ShowRestartGaltenixInfo();
            };
        }

        private Func<bool> ReadConfirmOnExitFromRegitry()
        {
            return () =>
            {
                // The preference holds the inverse, NoConfirmOnExit, with "false" as default, so
                // confirm-on-exit is on when nothing is stored. The check box reads true for "0",
                // an empty value or any casing of "false"; any other value, such as "1" or "True",
                // reads false.
                string regValue = this.userPreferenceService.GetUserPreferenceValue("NoConfirmOnExit", "false");
                bool result = regValue == "0" || regValue.IsNullOrEmpty() || regValue.Equals("false", StringComparison.InvariantCultureIgnoreCase);
                return result;
            };
        }

        private Action<bool> WriteConfirmOnExitToRegitry()
        {
            return flag =>
            {
                // Stores the negation of the check box, so checking confirm-on-exit writes
                // NoConfirmOnExit as false.
                this.userPreferenceService.SetUserPreferenceValue("NoConfirmOnExit", !flag);
                this.ShowRestartGaltenixInfo();
            };
        }

        private Func<bool> ReadSkipAddRoomVerificationFromRegitry()
        {
            // A missing preference reads as false, leaving the verification on.
            return () => this.userPreferenceService.GetPreferenceBool("SkipAddRoomVerification", false);
        }

        private Action<bool> WriteSkipAddRoomVerificationToRegitry()
        {
            return flag =>
            {
                this.userPreferenceService.SetUserPreferenceValue("SkipAddRoomVerification", flag);
                this.ShowRestartGaltenixInfo();
            };
        }

        /// <summary>
        /// Only stores the flag value 1 and asks for a restart; nothing is removed from the
        /// registry in this method.
        /// </summary>
        private void MarkDeleteUserSettingsFromRegistry()
        {
            this.userPreferenceService.SetUserPreferenceValue("DeleteUserSettingsFromRegistry", 1);
            this.ShowRestartGaltenixInfo();
        }

        private void MarkDeleteUserWindowPlacementFromRegistry()
        {
            // Under the Windows subkey, writes the delete flag and a one-element array holding
            // this application's relative project registry key, then asks for a restart; no
            // placement data is deleted here.
            this.userPreferenceService.SetUserPreferenceValue("Windows", "DeleteUserWindowPlacementFromRegistry", 1);
            this.userPreferenceService.SetUserPreferenceValue("Windows", "ListWindowPathsToDelete", new[] { this.appSettings.RelativeProjectRegistryKey });
            this.ShowRestartGaltenixInfo();
        }

        private void DeleteLocalIfcFilesForAllProjects()
        {
            // Hands a fixed folder name under the user's temp path to DeleteFiles, which asks the
            // user before deleting anything.
            var dsDir = Path.Combine(Path.GetTempPath(), "galtenix_evrevel");
            this.DeleteFiles(dsDir);
        }

        private void DeleteFiles(string filepath)
        {
            // A folder that does not exist ends the method silently, without a prompt.
            if (!Directory.Exists(filepath))
            {
                return;
            }

            var size = FileSystemHelper.GetDirectorySize(filepath);

            // The prompt shows the path and the folder's total size as formatted by
            // FileSystemHelper; only an explicit No cancels, and any other result goes on to
            // delete.
            var result = this.messageBoxService.YesNo(string.Format(Language.GetLang("LANG_CONTAINS_FILES"), filepath, FileSystemHelper.FormatByteSize(size)), Language.GetLang("LANG_DELETE"));
            if (result == MessageBoxResult.No)
            {
                return;
            }

            (this.dataSourceRegistry.GetCurrent() as global::Integration.Ifc.IIfcDataSource)?.Close();

            // Before this, the current data source is closed only when it is an IFC data source; a
            // null or other source is left as it is. The recursive delete then removes the folder
            // and everything in it, and an IOException, such as one from a locked file, is shown
            // in an error box.
            try
            {
                Directory.Delete(filepath, true);
            }
            catch (IOException ex)
            {
                this.messageBoxService.Error(ex.Message);
            }
        }

        private void ShowRestartGaltenixInfo()
        {
            // Sets the flag and raises change notification for it; calling it again keeps the flag
            // true.
            this.ShowRestartMessage = true;
            this.Notify(() => this.ShowRestartMessage);
        }
    }
}
