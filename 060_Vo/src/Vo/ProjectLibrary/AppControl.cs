/*
 * Starts the desktop application and keeps its language and culture settings. The constructor
 * first clears user settings or window placements stored in the registry when a flag asks for it.
 * It then applies the saved or system language to the thread cultures and runs the login flow.
 * Login picks the project, forces a password change when the password is weak, and may offer a
 * language switch. It then calls the virtual InitManagers and InitProjectWindow hooks, whose base
 * versions only log a message, so a derived class supplies the real start-up. GetLang resolves
 * language codes against the aLangs table for every language method here.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Desktop.Common.Dialogs.Password;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Frontend.WPF.Services;
namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class AppControl
    {
        protected string cIllegalAsciiCharacters;
        /// <summary>
        /// Filled from the login view model once a project is chosen; it stays null while no
        /// project is selected.
        /// </summary>
        protected AppData oAppData;
        protected Domain.User oLoggedInUser;
        /// <summary>
        /// Each entry is a two-element array holding a CultureInfo and its code. SetLanguage falls
        /// back to the entry at index 3 by position, and GetLang returns the first match, so the
        /// order matters.
        /// </summary>
        protected __Array aLangs;
        /// <summary>
        /// Guards the one-time WPF Language metadata override in SetLanguage, because WPF rejects a
        /// second OverrideMetadata on the same type.
        /// </summary>
        private bool lXmlLanguageNotSet;
        public IProjectBuilder oProjectBuilder;
        
        public unsafe AppControl(IProjectBuilder oProjectBuilder)
        {
            this.cIllegalAsciiCharacters = ", ¡ ¿ ß";
            this.lXmlLanguageNotSet = true;
            this.oProjectBuilder = oProjectBuilder;
            Vo.Library.FabRegistry fabRegistry;
            string activeLanguage = "";
            // Records the constructing thread as the UI thread before any dialog is shown.
            Frontend.WPF.Utils.ThreadUtil.UiThreadId = Thread.CurrentThread.ManagedThreadId;
            this.aLangs = new Vulcan.__Array(new __Usual[] { new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("nb-NO")), "no" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("sv-SE")), "sv" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("da-DK")), "dk" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("en-US")), "en" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("en-GB")), "en-GB" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("en-AU")), "en-AU" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("nl-NL")), "nl" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("de-DE")), "de" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("fr-FR")), "fr-FR" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("fr-BE")), "fr-BE" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("fr-CA")), "fr-CA" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("fr-LU")), "fr-LU" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("fr-CH")), "fr-CH" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("fr-MC")), "fr-MC" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("es-ES")), "es-ES" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("es-MX")), "es-MX" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("ja-JP")), "ja-JP" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("zh-cn")), "zh-CN" }), new __Array(new __Usual[] { new __Usual(new System.Globalization.CultureInfo("zh-hk")), "zh-HK" }) });
            fabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)unchecked((nint)2147483649L));
            // With the flag set to 1, the whole root section is deleted but the saved Language is
            // read first and written back, so a reset keeps the user's language.
            if (fabRegistry.GetInt("", "DeleteUserSettingsFromRegistry", 0) == 1)
            {
                activeLanguage = fabRegistry.GetString("", "Language", "");
                fabRegistry.DeleteSection("");
                if (!VulcanRTFuncs.Functions.Empty(activeLanguage))
                {
                    fabRegistry.WriteString("", "Language", activeLanguage);
                }
            }
            else
            {
                // Placement reset: each listed section that exists is deleted and unknown names
                // are only logged. Afterwards the Windows and Dialogs sections are removed as a
                // whole.
                if (fabRegistry.GetInt("Windows", "DeleteUserWindowPlacementFromRegistry", 0) == 1)
                {
                    uint nA;
                    uint nLen;
                    __Array aSections = fabRegistry.GetStringArray("Windows", "ListWindowPathsToDelete", new Vulcan.__Array(new __Usual[] { }));
                    nLen = VulcanRTFuncs.Functions.ALen(aSections);
                    for (nA = 1U; nA <= nLen; nA++)
                    {
                        if (fabRegistry.KeyExist((string)aSections.__GetElement(checked((int)(nA)) - 1)))
                        {
                            fabRegistry.DeleteSection((string)aSections.__GetElement(checked((int)(nA)) - 1));
                        }
                        else
                        {
                            global::Library.Functions.DebugOutput(new __Usual[] { "ERROR - unknown section. Unable to remove from registry: ", aSections.__GetElement(checked((int)(nA)) - 1) });
                        }
                    }
                    fabRegistry.DeleteSection("Windows");
                    fabRegistry.DeleteSection("Dialogs");
                }
            }
            // The default is the two-letter system name, for example "nb", which GetLang maps to
            // the "no" entry. WPF is left untouched here, and Login runs only after the cultures
            // are set.
            this.SetLanguage(fabRegistry.GetString("", "Language", CultureInfo.CurrentCulture.TwoLetterISOLanguageName), false);
            this.Login();
            return;
        }
        
        /// <summary>
        /// Applies a language to the Vulcan number separators and to the current and default thread
        /// cultures. Threads started later therefore inherit it. An unknown code falls back to
        /// en-US.
        /// </summary>
        private void SetLanguage(string cLangID, bool lSetWpfLang)
        {
            System.Globalization.CultureInfo lang;
            lang = this.GetLang(cLangID);
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(lang)))
            {
                lang = (CultureInfo)__Usual.ToObject(this.aLangs.__GetElement(new int[] { 3, 0 }));
            }
            // The separators take the character code of the first character of the culture's
            // strings, for example "," and "." for en-US and the reverse for de-DE.
            VulcanRTFuncs.Functions.SetThousandSep((uint)(checked((int)(VulcanRTFuncs.Functions.Asc(lang.NumberFormat.NumberGroupSeparator)))));
            VulcanRTFuncs.Functions.SetDecimalSep((uint)(checked((int)(VulcanRTFuncs.Functions.Asc(lang.NumberFormat.NumberDecimalSeparator)))));
            Thread.CurrentThread.CurrentCulture = lang;
            Thread.CurrentThread.CurrentUICulture = lang;
            CultureInfo.DefaultThreadCurrentCulture = lang;
            CultureInfo.DefaultThreadCurrentUICulture = lang;
            // The WPF FrameworkElement language is set only on the first call with lSetWpfLang
            // true. Later calls change only the thread cultures and separators.
            if (lSetWpfLang)
            {
                if (this.lXmlLanguageNotSet)
                {
                    this.lXmlLanguageNotSet = false;
                    FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(lang.IetfLanguageTag)));
                }
            }
            return;
        }
        
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual unsafe void CheckLanguage(params Vulcan.__Usual[] a)
        {
            Vo.Library.FabRegistry fabRegistry;
            string cActiveLanguage = "";
            string cSystemLanguage = "";
            string cMessage = "";
            MessageBoxResult nRes;
            System.Globalization.CultureInfo oLang, oLangNew;
            bool lLocalLanguageAlreadyChanged = false;
            fabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)unchecked((nint)2147483649L));
            cSystemLanguage = fabRegistry.GetString("", "Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // Maps system codes onto table codes, so "nb" and "nn" become "no", "se" becomes "sv"
            // and "da" becomes "dk".
            if (cSystemLanguage == "nb" || cSystemLanguage == "nn") { cSystemLanguage = "no"; }
            else { if (cSystemLanguage == "se") { cSystemLanguage = "sv"; } else { if (cSystemLanguage == "da") { cSystemLanguage = "dk"; } } }
            cActiveLanguage = ((BaseAppData)this.oAppData).Language;
            // When the application data's language is not in the table, the user is told so. The
            // code then falls through to apply the system language.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.GetLang(cActiveLanguage))))
            {
                cMessage = global::Library.Functions.StringMerge(Languages.Language.GetLang("LANG_UNSUPPORTED_LANGUAGE"), cActiveLanguage);
                new InfoBox(new __Usual[] { __Usual._NIL, Languages.Language.GetLang("LANG_LANGUAGE"), cMessage }).Show(new __Usual[] { });
            }
            else
            {
                if ((!VulcanRTFuncs.Functions.Empty(cActiveLanguage)) && (cSystemLanguage != cActiveLanguage))
                {
                    oLang = this.GetLang(cSystemLanguage);
                    oLangNew = this.GetLang(cActiveLanguage);
                    // If the system language is unsupported, the application language is applied
                    // without asking. Otherwise the user confirms the switch in a yes/no box.
                    if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLang)))
                    {
                        this.SetLanguage(cActiveLanguage, true);
                        lLocalLanguageAlreadyChanged = true;
                    }
                    else
                    {
                        nRes = MessageBox.Show(global::Library.Functions.StringMergeArray(Languages.Language.GetLang("LANG_CHANGE_LANGUAGE"), new __Array(new __Usual[] { oLang.DisplayName, oLangNew.DisplayName })), Languages.Language.GetLang("LANG_LANGUAGE"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (nRes == MessageBoxResult.Yes)
                        {
                            this.SetLanguage(cActiveLanguage, true);
                            lLocalLanguageAlreadyChanged = true;
                        }
                    }
                }
            }
            // Covers an unsupported or matching application language and a declined switch; in
            // each case the system language is applied, WPF included.
            if (!lLocalLanguageAlreadyChanged)
            {
                this.SetLanguage(cSystemLanguage, true);
            }
            return;
        }
        
        /// <summary>
        /// Runs the login, either automatically or as a modal dialog. It then finishes start-up in
        /// a fixed order: password check, language check for manual logins, managers, actions, and
        /// finally the project window.
        /// </summary>
        public virtual void Login()
        {
            MessageBoxService oMessageBoxService = new MessageBoxService();
            Torvoza.Galtenix.ViewModel.LoginViewModel loginViewModel = new Torvoza.Galtenix.ViewModel.LoginViewModel("", this.oProjectBuilder, oMessageBoxService);
            LoginWindow loginWindow = new LoginWindow();
            if (loginViewModel.AutoLogin)
            {
                loginViewModel.OnAutoLogin();
            }
            else
            {
                Frontend.WPF.Dialogs.DialogHelper.ShowDialog(loginWindow, loginViewModel, true);
            }
            Project selectedProject = (Project)loginViewModel.SelectedProject;
            // No selected project means the login was abandoned, so the dispatcher is shut down
            // and nothing else is initialised.
            if (selectedProject == null)
            {
                Application.Current.Dispatcher.InvokeShutdown();
            }
            else
            {
                this.oAppData = (Torvoza.Galtenix.Classes.AppData)loginViewModel.AppData;
                this.oLoggedInUser = loginViewModel.User;
                // The selected project becomes the shared current instance before the managers and
                // the window are built.
                Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance = (Torvoza.Galtenix.Classes.ProjectBase)selectedProject;
                // A password that fails the strength check forces the one-time change dialog. Only
                // an explicit false result shuts the application down, and any other result
                // continues start-up.
                if (!this.CheckPassword(this.oLoggedInUser.Password))
                {
                    ChangePasswordDialog oChangePasswordWindow = new Desktop.Common.Dialogs.Password.ChangePasswordDialog();
                    MessageBoxService oMessageBoxService1 = new MessageBoxService();
                    ChangeOneTimePasswordDialogViewModel oChangeOneTimePasswordViewModel = new ChangeOneTimePasswordDialogViewModel(oChangePasswordWindow, this.oLoggedInUser, oMessageBoxService1);
                    oChangePasswordWindow.DataContext = oChangeOneTimePasswordViewModel;
                    oChangePasswordWindow.ShowDialog();

                    if (oChangeOneTimePasswordViewModel.DialogResult == false)
                    {
                        Application.Current.Dispatcher.InvokeShutdown();
                        return;
                    }
                }
                // Automatic logins skip the language prompt and keep the language set in the
                // constructor.
                if (!loginViewModel.AutoLogin)
                {
                    this.CheckLanguage(new __Usual[] { });
                }
                this.InitManagers(selectedProject);
                this.oAppData.InitActions();
                this.InitProjectWindow(selectedProject);
            }
        }
        
        /// <summary>
        /// The project window's password change (the older AppControl's ChangePassword on this
        /// generation's dialog): the logged-in user's regular change, old password asked, as the
        /// shell's settings menu shows it. 1 when the password was changed, 0 when cancelled.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public virtual int ChangePassword(params __Usual[] a)
        {
            ChangePasswordDialog oDialog = new ChangePasswordDialog();
            ChangeRegularPasswordDialogViewModel oViewModel = new ChangeRegularPasswordDialogViewModel(oDialog, this.oLoggedInUser, new MessageBoxService());
            oDialog.DataContext = oViewModel;
            oDialog.ShowDialog();
            return oViewModel.DialogResult == true ? 1 : 0;
        }

        /// <summary>
        /// The project window's preferences (the older AppControl's EditAppPrefs): exit confirmation,
        /// language, the registry and local model file resets (AppPrefsDialog's buttons), skipping the
        /// add-room check and, where the project shows NS3420, its path. OK stores them; a new
        /// language is applied at once.
        /// </summary>
        public virtual unsafe void EditAppPrefs(Torvoza.Galtenix.Classes.Project oProject)
        {
            // The drawer's elements are added in a fixed order, and the dialog's Values array
            // follows that order.
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            GUIElement oGUI;
            Vo.Library.FabRegistry oReg = new Vo.Library.FabRegistry("Software\\galteNix\\", (void*)unchecked((nint)2147483649L));

            oGUI = new GUIElementLogical();
            oGUI.DefaultVal = !oProject.AppData.GetPreferenceValueAsLogic("NoConfirmOnExit");
            oDrawer.Add(Languages.Language.GetLang("LANG_CONFIRM_ON_EXIT"), oGUI);

            __Array aLangNames = new __Array(new __Usual[0]);
            // Builds combo entries from the native name in title case, such as "Deutsch
            // (Deutschland)", each paired with its table code, such as "de".
            for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(this.aLangs); i++)
            {
                CultureInfo oLang = (CultureInfo)__Usual.ToObject(this.aLangs.__GetElement(new int[] { i, 0 }));
                VulcanRTFuncs.Functions.AAdd(aLangNames, new __Array(new __Usual[] { oLang.TextInfo.ToTitleCase(oLang.NativeName), this.aLangs.__GetElement(new int[] { i, 1 }) }));
            }
            oGUI = new GUIElementComboBox(aLangNames);
            oGUI.DefaultVal = oProject.GetPreferenceValue("Language");
            oDrawer.Add(Languages.Language.GetLang("LANG_LANGUAGE"), oGUI);

            oDrawer.Add(Languages.Language.GetLang("LANG_DELETE_USER_SETTINGS_FROM_REGISTRY"), new GUIElementButton("MarkDeleteUserSettingsFromRegistry", 3, Languages.Language.GetLang("LANG_DELETE")));
            oDrawer.Add(Languages.Language.GetLang("LANG_DELETE_USER_WINDOW_PLACEMENT_FROM_REGISTRY"), new GUIElementButton("MarkDeleteUserWindowPlacementFromRegistry", 3, Languages.Language.GetLang("LANG_DELETE")));
            oDrawer.Add(Languages.Language.GetLang("LANG_DELETE_PROJECT_LOCAL_IFC_FILES"), new GUIElementButton("DeleteProjectLocalIfcFiles", 3, Languages.Language.GetLang("LANG_DELETE")));
            oDrawer.Add(Languages.Language.GetLang("LANG_DELETE_ALL_LOCAL_IFC_FILES"), new GUIElementButton("DeleteAllLocalIfcFiles", 3, Languages.Language.GetLang("LANG_DELETE")));

            oGUI = new GUIElementLogical();
            oGUI.DefaultVal = oReg.GetInt("", "SkipAddRoomVerification", 0) > 0;
            oDrawer.Add(Languages.Language.GetLang("LANG_SKIP_ROOM_ADD_VERIFICATION"), oGUI);
            if (oProject.IsAllowSettingNS3420Path)
            {
                oGUI = new GUIElementText();
                oGUI.DefaultVal = oProject.GetPreferenceValue("NS3420Path");
                oDrawer.Add("NS3420", oGUI);
            }

            AppPrefsDialog oApp = new AppPrefsDialog(__Usual._NIL, 1, Languages.Language.GetLang("LANG_PREFERENCES"), __Usual.op_Implicit(oDrawer), __Usual.op_Implicit(oProject));
            oApp.Show(3);
            // A result of 0 means the dialog was cancelled, and nothing is stored.
            if (oApp.Result == (__Usual)0)
            {
                return;
            }
            __Array aResult = oApp.Values;
            if (VulcanRTFuncs.Functions.ALen(aResult) > 1)
            {
                // The checkbox shows "confirm on exit", so the value is stored inverted: a ticked
                // box writes "0" to NoConfirmOnExit.
                this.oAppData.SetPreferenceValue("NoConfirmOnExit", (bool)aResult.__GetElement(0) ? "0" : "1");
                if (!VulcanRTFuncs.Functions.Empty(aResult.__GetElement(1)))
                {
                    this.oAppData.SetPreferenceValue("Language", (string)aResult.__GetElement(1));
                    // The new language is applied to the cultures at once, but with WPF left as it
                    // is.
                    this.SetLanguage((string)aResult.__GetElement(1), false);
                }
                // The values follow the drawer's data elements: the four buttons take places 2 to 5,
                // so the add-room check is the seventh and the NS3420 path the eighth.
                oReg.WriteInt("", "SkipAddRoomVerification", (bool)aResult.__GetElement(6) ? 1 : 0);
                if (oProject.IsAllowSettingNS3420Path)
                {
                    this.oAppData.SetPreferenceValue("NS3420Path", (string)aResult.__GetElement(7));
                }
            }
        }

        /// <summary>
        /// Turns the SecureString into a plain string and returns the result of the strength check.
        /// A false result makes Login demand a new password.
        /// </summary>
        public virtual bool CheckPassword(System.Security.SecureString oPass)
        {
            bool lStrongPassword;
            string cPassword = Infrastructure.Helpers.PasswordHelper.ConvertToUnsecureString(oPass);
            lStrongPassword = new Infrastructure.PasswordCheck().IsStrongPassword(cPassword);
            return lStrongPassword;

        }
        
        /// <summary>
        /// Finds a culture by code, mapping "nb" and "nn" to "no" first, and returns null when
        /// nothing matches.
        /// </summary>
        private CultureInfo GetLang(string cLangID)
        {
            CultureInfo oLang;
            if (cLangID == "nb" || cLangID == "nn") { cLangID = "no"; }
            // AScan returns the 1-based position of the first matching entry, or 0. For example,
            // "fr" matches fr-FR, the first entry with that two-letter name, while "en-GB" matches
            // by its table code.
            int nPos = checked((int)VulcanRTFuncs.Functions.AScan(new __Usual[] { this.aLangs, new LanguageMatchBlock(cLangID) }));
            if (nPos > 0) { oLang = (CultureInfo)__Usual.ToObject(this.aLangs.__GetElement(new int[] { checked(nPos - 1), 0 })); } else { oLang = null; }
            return oLang;
        }
        
        /// <summary>
        /// The base version only writes a debug message, so a derived class must override it; Login
        /// calls it before InitActions.
        /// </summary>
        public virtual void InitManagers(Torvoza.Galtenix.Classes.Project oProject)
        {
            global::Library.Functions.DebugOutput(new __Usual[] { "ERROR: Must be overwritten" });
        }
        
        /// <summary>
        /// Returns null until Login has chosen a project.
        /// </summary>
        public virtual Torvoza.Galtenix.Classes.AppData Appdata
        {
            get
            {
                Torvoza.Galtenix.Classes.AppData Appdata;
                Appdata = this.oAppData;
                return Appdata;
            }
        }
        
        /// <summary>
        /// Base version only logs. Login calls it last, after the managers and actions are set up.
        /// </summary>
        public virtual void InitProjectWindow(Torvoza.Galtenix.Classes.Project oProject)
        {
            global::Library.Functions.DebugOutput(new __Usual[] { "ERROR: Must be overwritten" });
        }
        
        /// <summary>
        /// Set only by Login, and read by ChangePassword for the regular password change.
        /// </summary>
        public virtual Domain.User LoggedInUser
        {
            get
            {
                Domain.User LoggedInUser;
                LoggedInUser = this.oLoggedInUser;
                return LoggedInUser;
            }
        }
        
        /// <summary>
        /// Codeblock that AScan evaluates once per aLangs entry, with the entry as its only
        /// argument.
        /// </summary>
        private sealed class LanguageMatchBlock : Vulcan.Codeblock
        {
            private string cLangID;
            
            internal LanguageMatchBlock(string cLangID) : base(1)
            {
                this.cLangID = cLangID;
            }
            
            public override __Usual Eval(params __Usual[] a)
            {
                __Array aEntry = (__Array)Vulcan.Codeblock._BlockArg(a, 0);
                // An entry matches on its stored code or on its culture's two-letter ISO name, so
                // both "dk" and "da" find da-DK.
                return aEntry.__GetElement(1) == (__Usual)this.cLangID || ((CultureInfo)__Usual.ToObject(aEntry.__GetElement(0))).TwoLetterISOLanguageName == this.cLangID;
            }
        }
    }
}
