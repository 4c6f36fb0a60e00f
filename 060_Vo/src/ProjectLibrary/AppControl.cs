/*
 * Drives startup for a logged-in session. The constructor builds the supported-language table,
 * applies the registry cleanup flags, sets a starting culture and then calls Login. Login shows
 * the WPF login window and stores the chosen user and AppData in oLoggedInUser and
 * oLastLoginAppdata. It forces a new password when the current one fails CheckPassword, picks the
 * UI language, and then calls the two overridable init hooks with the selected project. The
 * password dialogs and EditAppPrefs read those two fields, so they rely on a completed Login.
 * Language codes go through GetLang, which looks them up in aLangs, and SetLanguage, which pushes
 * the culture into the runtime and the current thread.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Text;
using Torvoza.Galtenix;
namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class AppControl
	{
		/// <summary>
		/// Win32 predefined handle value for the current-user hive; every FabRegistry in this class
		/// opens the same subkey under it.
		/// </summary>
		private const long HKEY_CURRENT_USER = 0x80000001L;
		/// <summary>
		/// Win32 MessageBox style and return values; CheckLanguage combines the two styles into a
		/// yes/no question box and compares the result of Show with IDYES.
		/// </summary>
		private const uint MB_ICONQUESTION = 32;
		private const uint MB_YESNO = 4;
		private const int IDYES = 6;

		/// <summary>
		/// Characters CheckPassword reports besides non-ASCII ones; set in the constructor and
		/// matched against the lowercased password.
		/// </summary>
		protected string cIllegalAsciiCharacters;
		/// <summary>
		/// Set by Login from the login view model; null until a login gets past project selection,
		/// and the password and preference methods dereference it.
		/// </summary>
		protected Torvoza.Galtenix.Classes.AppData oLastLoginAppdata;
		protected global::Domain.User oLoggedInUser;
		protected bool lLogWindowChecked;
		protected __Array aLangs;
		/// <summary>
		/// Owner passed as the constructor's first argument; Login sends it Quit when login is
		/// cancelled or the forced password change is abandoned.
		/// </summary>
		protected __Usual oOwner;
		/// <summary>
		/// Starts true; SetLanguage clears it the first time it overrides the WPF language, because
		/// that metadata override can be registered only once per type.
		/// </summary>
		bool lXmlLanguageNotSet;

		/// <summary>
		/// Forces a new password without asking for the old one. Loops until the user cancels,
		/// which returns 0, or enters two matching entries that pass CheckPassword. It then saves
		/// through the user's ChangePassword on the login connection, updates the in-memory
		/// password and returns the dialog result. Login treats 0 as quitting.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual int ChangeOneTimePassword(params __Usual[] a)
		{
			__Usual[] aDefaults = {"", ""};
			int nMyResult;
			_DialogWindow oWin;
			__Array aResult = new __Array(aDefaults);

			for (; ; )
			{
				// Rebuilt on each pass and pre-filled from aResult, so the entries survive a
				// failed attempt; both fields use the "P" type.
				oWin = new _DialogWindow(VulcanVOGUIClasses.Functions.GetAppObject(), 1, Language.Language.GetLang("LANG_CHANGE_ONE_TIME_PASSWORD"), new __Array(Language.Language.GetLang("LANG_NEW_PASSWORD"), Language.Language.GetLang("LANG_CONFIRM_PASSWORD")), new __Array("P", "P"), new __Array(aResult.__GetElement(0), aResult.__GetElement(1)), true);
				oWin.Show(1 | 2);
				if (((Vulcan.VO.DialogWindow)oWin).Result == 
					0)
				{
					return 0;
				}
				// Values holds the fields in dialog order: index 0 is the new password, index 1
				// the confirmation.
				aResult = oWin.Values;
				if (Library.Functions.StrEquals((string)aResult.__GetElement(0), (string)aResult.__GetElement(1)) == false)
				{
					new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_NEW_CONFIRM_PASSWORD_NOT_CORRECT")).Show(1 | 2);
				}
				else
				{
					if (CheckPassword((string)aResult.__GetElement(0)) == true)
					{
						break;
					}
					new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_CHANGE_PASSWORD"), Language.Language.GetLang("LANG_YOU_HAVE_TO_CHANGE_PASSWORD")).Show(1 | 2);
				}
			}
			// Reached only through the break, so the password has already matched its confirmation
			// and passed CheckPassword.
			oLoggedInUser.ChangePassword((string)aResult.__GetElement(0), oLastLoginAppdata.Connection, oLastLoginAppdata.RuntimeLogger);
			oLoggedInUser.Password = (string)aResult.__GetElement(0);
			nMyResult = (int)((Vulcan.VO.DialogWindow)oWin).Result;

			return nMyResult;
		}

		/// <summary>
		/// Returns true only for a password of at least six characters that isn't the user name
		/// (ignoring case), contains no space, is all ASCII, and draws on at least three of four
		/// classes: upper case, lower case, digit, other. An illegal character also shows an
		/// InfoBox naming it. Reads oLoggedInUser, so it needs a completed login.
		/// </summary>
		public virtual bool CheckPassword(string cPass)
		{
			uint i = 0;
			bool lMyResult = false;
			bool lUpperCase = false, lLowerCase = false, lDigit = false, lOtherCharacter = false;
			int nPoints = 0;
			string cPassLowerCase = "";

			if (cPass.Length < 6)
			{
				return false;
			}
			else
			{
				cPassLowerCase = VulcanRTFuncs.Functions.Lower(cPass);
				// Example: for user "Operator", the password "OPERATOR" is rejected here even
				// though it is long enough.
				if (VulcanRTFuncs.Functions.Lower(oLoggedInUser.UserName) == cPassLowerCase)
				{
					return false;
				}

				// InStr(search, target) is true when a space occurs anywhere in the password.
				if (VulcanRTFuncs.Functions.InStr(" ", cPass) == true)
				{
					return false;
				}

				// Encoding.ASCII turns each non-ASCII character into '?', so comparing every byte
				// back with its original character catches characters such as æ. A real '?' still
				// matches, because its byte is the same.
				byte[] aAsciiBytes = Encoding.ASCII.GetBytes(cPassLowerCase);
				char[] aChars = cPassLowerCase.ToCharArray();
				for (i = 1; i <= aAsciiBytes.Length; i++)
				{
					if (Convert.ToChar(aAsciiBytes[i-1]) != aChars[i-1])
					{
						new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_PASSWORD"), String.Format(Language.Language.GetLang("LANG_YOUR_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), aChars[i-1].ToString())).Show();
						return false;
					}
					else
					{
						if (aAsciiBytes[i-1] > 127) // Ascii 128 < character
						{
							new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_PASSWORD"), String.Format(Language.Language.GetLang("LANG_YOUR_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), aChars[i-1].ToString())).Show();
							return false;
						}
						else if (cIllegalAsciiCharacters.IndexOf(aChars[i-1]) >= 0)
						{
							new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_PASSWORD"), String.Format(Language.Language.GetLang("LANG_YOUR_PASSWORD_CONTAINS_ILLEGAL_CHARACTER"), aChars[i-1].ToString())).Show();
						}
					}
				}
				// SubStr is 1-based, hence the loop starts at 1. Because of the else-if chain and
				// the flags, each class adds one point at most. Example: "Abc123" scores upper 1,
				// lower 2, digit 3, giving true; "abcdef12" scores 2, giving false.
				for (i = 1; i <= cPass.Length; i++)
				{
					if (VulcanRTFuncs.Functions.IsUpper(VulcanRTFuncs.Functions.SubStr(cPass, i, 1)) == true &&
						lUpperCase == false)
					{
						nPoints++;
						lUpperCase = true;
					}
					else if (VulcanRTFuncs.Functions.IsLower(VulcanRTFuncs.Functions.SubStr(cPass, i, 1)) == true &&
						lLowerCase == false)
					{
						nPoints++;
						lLowerCase = true;
					}
					else if (VulcanRTFuncs.Functions.IsDigit(VulcanRTFuncs.Functions.SubStr(cPass, i, 1)) == true &&
						lDigit == false)
					{
						nPoints++;
						lDigit = true;
					}
					else if (VulcanRTFuncs.Functions.IsAlNum(VulcanRTFuncs.Functions.SubStr(cPass, i, 1)) == false &&
						lOtherCharacter == false)
					{
						nPoints++;
						lOtherCharacter = true;
					}
				}
				lMyResult = nPoints >= 3;
			}

			return lMyResult;
		}

		/// <summary>
		/// Same loop as ChangeOneTimePassword with an extra old-password field at index 0; new and
		/// confirm sit at 1 and 2. The old entry must match the stored password, converted to plain
		/// text by PasswordHelper, before the new pair is compared and checked. Cancelling returns
		/// 0 and changes nothing.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual int ChangePassword(params __Usual[] a)
		{
			__Usual[] aDefaults = {"", "", ""};
			int nMyResult;
			_DialogWindow oWin;
			__Array aResult = new __Array(aDefaults);

			for (; ; )
			{
				oWin = new _DialogWindow(VulcanVOGUIClasses.Functions.GetAppObject(), 1, Language.Language.GetLang("LANG_CHANGE_PASSWORD"), new __Array(Language.Language.GetLang("LANG_OLD_PASSWORD"), Language.Language.GetLang("LANG_NEW_PASSWORD"), Language.Language.GetLang("LANG_CONFIRM_PASSWORD")), new __Array("P", "P", "P"), new __Array(aResult.__GetElement(0), aResult.__GetElement(1), aResult.__GetElement(2)), true);
				oWin.Show(1 | 2);
				if (((Vulcan.VO.DialogWindow)oWin).Result == 
					0)
				{
					return 0;
				}
				aResult = oWin.Values;
				// Checked first, so a wrong old password is reported even when the new pair also
				// mismatches.
				if (VulcanRTFuncs.Functions.AsString(aResult.__GetElement(0)) != Infrastructure.Helpers.PasswordHelper.ConvertToUnsecureString(oLoggedInUser.Password))
				{
					new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_OLD_PASSWORD_NOT_CORRECT")).Show(1 | 2);
				}
				else
				{
					if (Library.Functions.StrEquals((string)aResult.__GetElement(1), (string)aResult.__GetElement(2)) == false)
					{
						new ErrorBox(__Usual._NIL, Language.Language.GetLang("LANG_NEW_CONFIRM_PASSWORD_NOT_CORRECT")).Show(1 | 2);
					}
					else
					{
						if (CheckPassword((string)aResult.__GetElement(1)) == true)
						{
							break;
						}
						new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_CHANGE_PASSWORD"), Language.Language.GetLang("LANG_YOU_HAVE_TO_CHANGE_PASSWORD")).Show(1 | 2);
					}
				}
			}
			// Index 1 is the new password; the old entry at index 0 is used only for the check
			// above.
			oLoggedInUser.ChangePassword((string)aResult.__GetElement(1), oLastLoginAppdata.Connection, oLastLoginAppdata.RuntimeLogger);
			oLoggedInUser.Password = (string)aResult.__GetElement(1);
			nMyResult = (int)((Vulcan.VO.DialogWindow)oWin).Result;

			return nMyResult;
		}

		/// <summary>
		/// Chooses between the user's language and the project database's language
		/// oAppData.cDBLang, then applies one of them with the WPF language enabled. The user's
		/// language is the registry Language value, or the OS UI language when that value is
		/// absent. The database language wins without asking when the user's language is not in
		/// aLangs. It also wins after a Yes when both are supported and differ. In every other
		/// case, including an unsupported database language, the user's language is applied.
		/// </summary>
		public virtual unsafe void CheckLanguage(Torvoza.Galtenix.Classes.AppData oAppData)
		{
			FabRegistry oReg = new FabRegistry(@"Software\\galteNix\\", (void*)unchecked((nint)HKEY_CURRENT_USER));
			string cRegionLang = "";
			string cDebugText = "";
			string cInfoText;
			System.Globalization.CultureInfo oSysLang, oDBLang;
			bool lCultureSet = false;

			// Get default language for this user
			cRegionLang = oReg.GetString("", "Language", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
			// Convert norwegian ISO language codes to galtenix codes
			if (cRegionLang == "nb" || cRegionLang == "nn")
			{
				// Maps ISO codes to the codes used in aLangs. GetLang maps nb and nn itself but
				// not sv or da, so those must be converted here; e.g. "sv" becomes "se", which
				// finds sv-SE.
				cRegionLang = "no";
			}
			else if (cRegionLang == "sv")
			{
				cRegionLang = "se";
			}
			else if (cRegionLang == "da")
			{
				cRegionLang = "dk";
			}
			// Get database language for this project
			cDebugText = oAppData.cDBLang;
			// Check if database language is supported
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(GetLang(cDebugText))))
			{
				cInfoText = Library.Functions.StringMerge(Language.Language.GetLang("LANG_UNSUPPORTED_LANGUAGE"), cDebugText);
				new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_LANGUAGE"), cInfoText).Show();
			}
			else
			{
				// Check if database language and windows language are different
				if (VulcanRTFuncs.Functions.Empty(cDebugText) == false && cRegionLang != cDebugText)
				{
					// Get current language, if current language is not supported, set it to database language
					oSysLang = GetLang(cRegionLang);
					oDBLang = GetLang(cDebugText);
					if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSysLang)))
					{
						// Set language to database language
						SetLanguage(cDebugText, true);
						lCultureSet = true;
					}
					else
					{
						WarningBox oWin = new WarningBox(__Usual._NIL, Language.Language.GetLang("LANG_LANGUAGE"), Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_CHANGE_LANGUAGE"), new __Array(oSysLang.DisplayName, oDBLang.DisplayName)));
						oWin.TYPE = MB_ICONQUESTION | MB_YESNO;
						// Show returns the MessageBox button id, so only the Yes button switches
						// to the database language.
						if (oWin.Show() == IDYES)
						{
							// Set language to database language
							SetLanguage(cDebugText, true);
							lCultureSet = true;
						}
					}
				}
			}
			// Reached when the database language was not chosen; SetLanguage falls back to en-US
			// if this code is also unsupported.
			if (!lCultureSet)
			{
				SetLanguage(cRegionLang, true);
			}
		}

		/// <summary>
		/// Takes the owner as its first argument, left empty when none is passed. It builds aLangs,
		/// processes the one-shot registry cleanup flags and applies a starting culture without
		/// touching WPF. It then runs Login, so constructing an AppControl opens the login window.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oOwner" })]
		public unsafe AppControl(params __Usual[] a)
		{
			__Usual oOwner = default(__Usual);
			if (a != null && a.Length > 0)
				oOwner = a[0];
			cIllegalAsciiCharacters = ", æ ø å";
			lLogWindowChecked = false;
			lXmlLanguageNotSet = true;
			FabRegistry reg = new FabRegistry(@"Software\\galteNix\\", (void*)unchecked((nint)HKEY_CURRENT_USER));
			string cLang = "";
			// Each entry pairs a CultureInfo with the code stored in the registry, preferences and
			// database. Position 3 (en-US) is SetLanguage's fallback, so inserting entries ahead
			// of it changes that fallback.
			aLangs = new __Array(new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("nb-NO")), "no"), new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("sv-SE")), "se"), new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("da-DK")), "dk"), new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("en-US")), "en"), new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("en-GB")), "en-GB"), new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("en-AU")), "en-AU"), new __Array(__Usual.op_Implicit(new System.Globalization.CultureInfo("nl-NL")), "nl"));
			this.oOwner = oOwner;
			// Check if deletion of user registry and local files is requested
			if (reg.GetInt("", "DeleteUserSettingsFromRegistry", 0) == 1)
			{
				// The language is read before the section is wiped and written back afterwards, so
				// the language choice survives the reset.
				cLang = reg.GetString("", "Language", "");
				reg.DeleteSection("");
				if (VulcanRTFuncs.Functions.Empty(cLang) == false)
				{
					reg.WriteString("", "Language", cLang);
				}
			}
			else if (reg.GetInt("Windows", "DeleteUserWindowPlacementFromRegistry", 0) == 1)
			{
				uint ctr;
				// Each listed path names a subkey that is removed on its own; a missing one is
				// reported through DebugOutput and skipped. The Windows and Dialogs sections are
				// then removed whole.
				__Array aRegPaths = reg.GetStringArray("Windows", "ListWindowPathsToDelete", new __Array());
				for (ctr = 1; ctr <= VulcanRTFuncs.Functions.ALen(aRegPaths); ctr++)
				{
					if (reg.KeyExist((string)aRegPaths.__GetElement((int)ctr-1)))
					{
						reg.DeleteSection((string)aRegPaths.__GetElement((int)ctr-1));
					}
					else
					{
						Library.Functions.DebugOutput("ERROR - unknown section. Unable to remove from registry: ", aRegPaths.__GetElement((int)ctr-1));
					}
				}
				reg.DeleteSection("Windows");
				reg.DeleteSection("Dialogs");
			}
			// Passes false so the one-time WPF override stays available for CheckLanguage after
			// login. The default comes from CurrentCulture, while CheckLanguage defaults to
			// CurrentUICulture.
			SetLanguage(reg.GetString("", "Language", System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName), false);

			this.Login();
		}

		/// <summary>
		/// Builds a preferences dialog from DynamicGUIDrawer rows, shows it, and on OK writes
		/// values back to the AppData preferences and the registry. Rows are added in this order:
		/// confirm-on-exit, language, four delete buttons, skip-room-verification and, when the
		/// project allows it, the NS3420 path. Cancelling (Result 0) leaves everything unchanged.
		/// </summary>
		public virtual unsafe void EditAppPrefs(Torvoza.Galtenix.Classes.Project oProject)
		{
			AppPrefsDialog oApp;
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			GUIElement oGUI;
			System.Globalization.CultureInfo oLang;

			FabRegistry oReg = new FabRegistry(@"Software\\galteNix\\", (void*)unchecked((nint)HKEY_CURRENT_USER));

			oGUI = new GUIElementLogical();
			// NoConfirmOnExit stores the inverse of the checkbox: "0" or unset shows it ticked,
			// and the save step writes the inverse back.
			oGUI.DefaultVal = oLastLoginAppdata.GetPreferenceValue("NoConfirmOnExit") == "0" || VulcanRTFuncs.Functions.Empty(oLastLoginAppdata.GetPreferenceValue("NoConfirmOnExit")) ? true : false;
			oDrawer.Add(Language.Language.GetLang("LANG_CONFIRM_ON_EXIT"), oGUI);

			// Combo items pair the title-cased native name with the table code, so the chosen
			// value is a code that SetLanguage and GetLang accept.
			__Array aLangNames = VulcanRTFuncs.Functions.ArrayCreate(VulcanRTFuncs.Functions.ALen(aLangs));
			uint ctr;
			for (ctr = 1; ctr <= VulcanRTFuncs.Functions.ALen(aLangs); ctr++)
			{
				oLang = (System.Globalization.CultureInfo)(object)Vulcan.__Usual.ToObject(aLangs.__GetElement((int)ctr-1, 0));
				aLangNames.__SetElement(new __Array(oLang.TextInfo.ToTitleCase(oLang.NativeName), aLangs.__GetElement((int)ctr-1, 1)), (int)ctr-1);
			}
			oGUI = new GUIElementComboBox(aLangNames);
			oGUI.DefaultVal = oLastLoginAppdata.GetPreferenceValue("Language");
			oDrawer.Add(Language.Language.GetLang("LANG_LANGUAGE"), oGUI);

			oDrawer.Add(Language.Language.GetLang("LANG_DELETE_USER_SETTINGS_FROM_REGISTRY"), new GUIElementButton("MarkDeleteUserSettingsFromRegistry", 3, Language.Language.GetLang("LANG_DELETE")));
			oDrawer.Add(Language.Language.GetLang("LANG_DELETE_USER_WINDOW_PLACEMENT_FROM_REGISTRY"), new GUIElementButton("MarkDeleteUserWindowPlacementFromRegistry", 3, Language.Language.GetLang("LANG_DELETE")));
			oDrawer.Add(Language.Language.GetLang("LANG_DELETE_PROJECT_LOCAL_IFC_FILES"), new GUIElementButton("DeleteProjectLocalIfcFiles", 3, Language.Language.GetLang("LANG_DELETE")));
			oDrawer.Add(Language.Language.GetLang("LANG_DELETE_ALL_LOCAL_IFC_FILES"), new GUIElementButton("DeleteAllLocalIfcFiles", 3, Language.Language.GetLang("LANG_DELETE")));

			oGUI = new GUIElementLogical();
			oGUI.DefaultVal = oReg.GetInt("", "SkipAddRoomVerification", 0) > 0;
			oDrawer.Add(Language.Language.GetLang("LANG_SKIP_ROOM_ADD_VERIFICATION"), oGUI);
			if (oProject.IsAllowSettingNS3420Path == true)
			{
				oGUI = new GUIElementText();
				oGUI.DefaultVal = oLastLoginAppdata.GetPreferenceValue("NS3420Path");
				oDrawer.Add("NS3420", __Usual.op_Implicit(oGUI));
			}
			// Builds one registry path per open project, made of "Projects", the server name, the
			// database name and the project entry, for the dialog to use.
			__Array aCurrentOpenProjectRegistryPath = new __Array();
			for (ctr = 1; ctr <= VulcanRTFuncs.Functions.ALen(oLoggedInUser.OpenProjects); ctr++)
			{
				VulcanRTFuncs.Functions.AAdd(aCurrentOpenProjectRegistryPath, "Projects\\" + this.oLastLoginAppdata.ServerName + @"\" + this.oLastLoginAppdata.DatabaseName + @"\" + this.oLoggedInUser.OpenProjects.__GetElement((int)ctr-1));
			}
			oApp = new AppPrefsDialog((object)null, 1, Language.Language.GetLang("LANG_PREFERENCES"), oDrawer, oProject);
			oApp.CurrentOpenProjectsRegistryPaths = aCurrentOpenProjectRegistryPath;
			oApp.Show(3);
			if (((Vulcan.VO.DialogWindow)oApp).Result == 
				0)
			{
				return;
			}
			__Array aResult = oApp.Values;
			// Values are written back only when the dialog returns more than one value.
			if (VulcanRTFuncs.Functions.ALen(aResult) > 1)
			{
				oLastLoginAppdata.SetPreferenceValue("NoConfirmOnExit", (bool)aResult.__GetElement(0) ? "0" : "1");
				if (!VulcanRTFuncs.Functions.Empty(aResult.__GetElement(1)))
				{
					oLastLoginAppdata.SetPreferenceValue("Language", (string)aResult.__GetElement(1));
					// Applied immediately but without the WPF override; the stored preference
					// carries the choice forward.
					SetLanguage((string)aResult.__GetElement(1), false);
				}
				oReg.WriteInt("", "SkipAddRoomVerification", (bool)aResult.__GetElement(4) ? 1 : 0);
				if (oProject.IsAllowSettingNS3420Path == true)
				{
					oLastLoginAppdata.SetPreferenceValue("NS3420Path", (string)aResult.__GetElement(5));
				}
			}
		}

		/// <summary>
		/// Maps a language code to its CultureInfo by scanning column 1 of aLangs, and returns null
		/// when no entry matches. nb and nn are accepted as no; other codes must match exactly,
		/// e.g. "se" finds sv-SE but "sv" returns null.
		/// </summary>
		System.Globalization.CultureInfo GetLang(string cLangID)
		{
			System.Globalization.CultureInfo oResult;
			uint nCtr;
			// Convert norwegian ISO language codes to galtenix codes
			if (cLangID == "nb" || cLangID == "nn")
			{
				cLangID = "no";
			}

			// 0 means not found; otherwise nCtr holds the 1-based position of the match.
			nCtr = 0;
			for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aLangs); i++)
			{
				if ((string)aLangs.__GetElement((int)i-1, 1) == cLangID)
				{
					nCtr = i;
					break;
				}
			}
			if (nCtr > 0)
			{
				oResult = (System.Globalization.CultureInfo)(object)Vulcan.__Usual.ToObject(aLangs.__GetElement((int)nCtr-1, 0));
			}
			else
			{
				oResult = null;
			}

			return oResult;
		}

		/// <summary>
		/// Applies a language code, falling back to aLangs position 3 (en-US) for unknown codes. It
		/// sets the runtime's thousands and decimal separators from the culture, then the thread's
		/// culture and UI culture. With lSetWpfLang it also sets the default WPF language, but only
		/// on the first such call for this instance.
		/// </summary>
		void SetLanguage(string cLangID, bool lSetWpfLang)
		{
			AppControl oHub = this;
			System.Globalization.CultureInfo oLang = oHub.GetLang(cLangID);

			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLang)))
			{
				oLang = (System.Globalization.CultureInfo)(object)Vulcan.__Usual.ToObject(aLangs.__GetElement(3, 0));
			}
			string cASCIINumberSeperator = oLang.NumberFormat.NumberGroupSeparator;
			// Asc takes the code of the separator's first character; for en-US this gives 44 for
			// "," here and 46 for "." below.
			int nASCIINumberSeperator = (int)VulcanRTFuncs.Functions.Asc(cASCIINumberSeperator);
			VulcanRTFuncs.Functions.SetThousandSep(checked((uint)nASCIINumberSeperator));
			cASCIINumberSeperator = oLang.NumberFormat.NumberDecimalSeparator;
			nASCIINumberSeperator = (int)VulcanRTFuncs.Functions.Asc(cASCIINumberSeperator);
			VulcanRTFuncs.Functions.SetDecimalSep(checked((uint)nASCIINumberSeperator));
			System.Threading.Thread.CurrentThread.CurrentCulture = oLang;
			System.Threading.Thread.CurrentThread.CurrentUICulture = oLang;
			if (lSetWpfLang)
			{
				if (lXmlLanguageNotSet)
				{
					lXmlLanguageNotSet = false;
					// OverrideMetadata fails when called again for the same type, which is why the
					// flag is cleared before the call.
					System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(oLang.IetfLanguageTag)));
				}
			}
		}

		/// <summary>
		/// The base version only writes a debug message. Login calls it with the selected project
		/// after the language is set and before the project is added to the open projects.
		/// </summary>
		public virtual void InitManagers(Torvoza.Galtenix.Classes.Project oProject)
		{
			Library.Functions.DebugOutput("ERROR: Must be overwritten");
		}

		/// <summary>
		/// The last step of Login; the base version only writes a debug message.
		/// </summary>
		public virtual void InitProjectWindow(Torvoza.Galtenix.Classes.Project oProject)
		{
			Library.Functions.DebugOutput("ERROR: Must be overwritten");
		}

		/// <summary>
		/// The AppData from the most recent login; null before Login has stored one.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.AppData LastLoginAppdata
		{
			get
			{
				Torvoza.Galtenix.Classes.AppData oMemberVar;
				oMemberVar = this.oLastLoginAppdata;
				return oMemberVar;
			}
		}

		public virtual global::Domain.User LoggedInUser
		{
			get
			{
				global::Domain.User oMemberVar;
				oMemberVar = this.oLoggedInUser;
				return oMemberVar;
			}
		}

		/// <summary>
		/// Shows the WPF login window modally and takes the selected project, AppData and user from
		/// its view model. Cancelling (no project) or abandoning a forced password change sends
		/// Quit to the owner and returns. Otherwise it picks the language, calls InitManagers and
		/// records the project number in the user's open projects. It then runs AppData.InitActions
		/// and finally InitProjectWindow.
		/// </summary>
		public virtual void Login()
		{
			Torvoza.Galtenix.Classes.AppData oAppdata;
			Torvoza.Galtenix.Classes.Project oProject;
			global::Domain.User oUser;

			LoginViewModel vm = new LoginViewModel();
			Torvoza.Galtenix.View.LoginWindow wnd = new Torvoza.Galtenix.View.LoginWindow();

			Torvoza.Wpf.WpfUtil.ShowDialog(wnd, vm, true);

			oProject = vm.SelectedProject;
			if (oProject == null)
			{
				VulcanRTFuncs.Functions.__InternalSend(this.oOwner, "Quit");
				return;
			}
			oAppdata = vm.AppData;
			oUser = vm.User;
			// Stored before the password check because CheckPassword and ChangeOneTimePassword
			// read both fields.
			oLoggedInUser = oUser;
			oLastLoginAppdata = oAppdata;
			
			// A stored password that fails the current rules forces ChangeOneTimePassword before
			// the session continues.
			if (CheckPassword(oUser.Password) == false)
			{
				if (ChangeOneTimePassword() == 0)
				{
					VulcanRTFuncs.Functions.__InternalSend(this.oOwner, "Quit");
					return;
				}
			}

			// Check what language to use, system or db lang (ask user which to use if db lang and sys lang is different)
			CheckLanguage(oAppdata);

			InitManagers(oProject);

			// Update open projects
			VulcanRTFuncs.Functions.AAdd(oUser.OpenProjects, oProject.Number);

			oAppdata.InitActions();

			InitProjectWindow(oProject);
		}
	}
}
