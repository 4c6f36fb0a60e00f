/*
 * View model of a two-step login dialog. The constructor fills username, server and database from
 * the current user's registry and loads sorted server and database lists, and the four editable
 * properties re-query CanLogin on every set. PerformLogin connects and has InitAppData read the
 * user's rights and build User and AppData. It then saves the entered values back to the registry
 * and loads the projects. With one project it logs it and closes at once; with more it shows the
 * list, and the next press logs the chosen project and closes.
 */
using Frontend.Infrastructure.Commands;
using Infrastructure.Data;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using TaskDialogInterop;
using Vulcan;

namespace Vo.ProjectLibrary
{
	public class LoginViewModel : Frontend.WPF.ViewModel.ViewModelBase
	{
		/// <summary>
		/// Registry root handle, cast to a pointer for each FabRegistry this class creates.
		/// </summary>
		private const long HKEY_CURRENT_USER = 0x80000001L;
		/// <summary>
		/// Icon flag given to the TextBox that refuses a user in InitAppData.
		/// </summary>
		private const uint MB_ICONERROR = 16u;

		protected string cUsername = "";
		protected string cPassword = "";
		protected string cSelectedServer = "";
		protected string cSelectedDatabase = "";

		protected Vo.Library.FabRegistry oRegistry;
		protected Project oSelectedProject;

		protected string cErrorText = "";

		/// <summary>
		/// Visibility fields are exposed through read-only properties and each change is announced
		/// by name with OnPropertyChanged, so a new one needs both its property and that call.
		/// </summary>
		protected System.Windows.Visibility _LoginDetailsVisibility;

		protected System.Windows.Visibility _ErrorTextVisibility;
		protected System.Windows.Visibility _ProgressTextVisibility;
		protected System.Windows.Visibility _ProjectsVisibility;

		protected string cProgressText = "";
		protected __Array aServers;
		protected __Array aDatabases;
		protected AppData oAppData;
		protected __Array aProjects;
		protected DelegateCommand oLogin;

		/// <summary>
		/// Focus flags read by the view through the HasFocus properties; the constructor sets one
		/// of the first two, and PerformLogin raises changes for the others.
		/// </summary>
		protected bool lUsernameFocus;
		protected bool lPasswordFocus;
		protected bool lProjectsFocus;

		/// <summary>
		/// Reads the username, server and database that PerformLogin saves under the same ODBC key,
		/// so a returning user only needs the password. Focus goes to the username box when none is
		/// stored, otherwise to the password box.
		/// </summary>
		public unsafe LoginViewModel()
		{
			oRegistry = new Vo.Library.FabRegistry("Software\\", (void*)HKEY_CURRENT_USER);
			cUsername = oRegistry.GetString("ODBC\\ODBC.INI\\prisatra\\", "Username", "");
			cSelectedServer = oRegistry.GetString("ODBC\\ODBC.INI\\prisatra\\", "Servername", "");
			cSelectedDatabase = oRegistry.GetString("ODBC\\ODBC.INI\\prisatra\\", "Database", "");

			_LoginDetailsVisibility = System.Windows.Visibility.Visible;
			_ProjectsVisibility = System.Windows.Visibility.Collapsed;

			cErrorText = "";
			_ErrorTextVisibility = System.Windows.Visibility.Collapsed;

			cProgressText = "";
			_ProgressTextVisibility = System.Windows.Visibility.Collapsed;

			// Lists come from the values PerformLogin writes under Software\galteNix and are
			// sorted here; entries it appends later go at the end until the next start.
			aServers = VulcanRTFuncs.Functions.ASort(oRegistry.GetStringArray("galteNix\\", "ServerList", null));
			aDatabases = VulcanRTFuncs.Functions.ASort(oRegistry.GetStringArray("galteNix\\", "DatabaseList", null));

			// Login runs PerformLogin and is enabled only while CanLogin holds.
			oLogin = new DelegateCommand(PerformLogin, CanLogin);

			if (VulcanRTFuncs.Functions.Empty(cUsername))
			{
				lUsernameFocus = true;
			}
			else
			{
				lPasswordFocus = true;
			}
		}

		public virtual string SelectedServer
		{
			get
			{
				return cSelectedServer;
			}

			set
			{
				cSelectedServer = value;

				// Each of the four login fields re-raises CanExecuteChanged so the Login button
				// re-evaluates CanLogin as the user types or picks.
				Login.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Null until InitAppData succeeds.
		/// </summary>
		public virtual AppData AppData
		{
			get
			{
				return oAppData;
			}
		}

		public virtual string Username
		{
			set
			{
				cUsername = value;

				Login.RaiseCanExecuteChanged();
			}

			get
			{
				return cUsername;
			}
		}

		public virtual DelegateCommand ShowForgotPasswordWebpageCommand
		{
			get
			{
				// A new command is built on each read.
				return new DelegateCommand(ShowForgotPasswordWebpage);
			}
		}

		protected User oUser;

		/// <summary>
		/// Null until InitAppData accepts the user.
		/// </summary>
		public virtual User User
		{
			get
			{
				return oUser;
			}
		}

		public virtual string AppVersion
		{
			get
			{
				return "v." + GaltenixInfo.GetInformationalVersion();
			}
		}

		public virtual string[] Databases
		{
			get
			{
				return global::Library.Functions.VoArray2StringArray(aDatabases);
			}
		}

		public virtual string ErrorText
		{
			get
			{
				return cErrorText;
			}
		}

		public virtual string Password
		{
			get
			{
				return cPassword;
			}

			set
			{
				cPassword = value;

				Login.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Clearing SelectedProject before Close leaves it null after a cancel, whereas the
		/// successful path closes with the chosen project set.
		/// </summary>
		public virtual void CloseLogin(object param)
		{
			SelectedProject = null;
			Close();
		}

		public virtual DelegateCommand CancelLogin
		{
			get
			{
				return new DelegateCommand(CloseLogin);
			}
		}

		public virtual string SelectedDatabase
		{
			get
			{
				return cSelectedDatabase;
			}

			set
			{
				cSelectedDatabase = value;

				Login.RaiseCanExecuteChanged();
			}
		}

		public virtual string[] Servers
		{
			get
			{
				return global::Library.Functions.VoArray2StringArray(aServers);
			}
		}

		private void ShowForgotPasswordWebpage(object oParam)
		{
			// Hands the translated LANG_FORGOT_PASSWORD_URL string to Process.Start.
			System.Diagnostics.Process.Start(Language.GetLang("LANG_FORGOT_PASSWORD_URL"));
		}

		public virtual DelegateCommand Login
		{
			get
			{
				return oLogin;
			}
		}

		public virtual System.Windows.Visibility LoginDetailsVisibility
		{
			get
			{
				return _LoginDetailsVisibility;
			}
		}

		public virtual Project SelectedProject
		{
			get
			{
				return oSelectedProject;
			}

			set
			{
				oSelectedProject = value;
			}
		}

		/// <summary>
		/// Converted from aProjects on each read, which is filled only after PerformLogin loads the
		/// projects.
		/// </summary>
		public virtual object[] Projects
		{
			get
			{
				return global::Library.Functions.ToDotNetArray(aProjects);
			}
		}

		public virtual System.Windows.Visibility ProjectsVisibility
		{
			get
			{
				return _ProjectsVisibility;
			}
		}

		public virtual System.Windows.Visibility ErrorTextVisibility
		{
			get
			{
				return _ErrorTextVisibility;
			}
		}

		public virtual System.Windows.Visibility ProgressTextVisibility
		{
			get
			{
				return _ProgressTextVisibility;
			}
		}

		public virtual string ProgressText
		{
			get
			{
				return cProgressText;
			}
		}

		public virtual bool UsernameHasFocus
		{
			get
			{
				return lUsernameFocus;
			}
		}

		public virtual bool PasswordHasFocus
		{
			get
			{
				return lPasswordFocus;
			}
		}

		public virtual bool ProjectsHasFocus
		{
			get
			{
				return lProjectsFocus;
			}
		}

		/// <summary>
		/// Looks the user up in the users table and reads eleven rights columns. It refuses the
		/// login when the query fails, finds no row, or the first seven rights match the
		/// combination tested below; on refusal it shows an error box, restores the login controls
		/// and returns false. Otherwise it builds User and AppData, writes the full name and e-mail
		/// to the connection and closes the query.
		/// </summary>
		public virtual bool InitAppData(cSQLConnection oConnection, string cServerName, string cDatabaseName,
			string cUserName, string cPassword)
		{
			bool lAllowed = true;
			int nAdminRights = 0;
			int nRoomRights = 0;
			int nEquipmentRights = 0;
			int nTenderRights = 0;
			int nRoomSurfaceRights = 0;
			int nTdbRights = 0;
			int nConsigRights = 0;
			int nItsRights = 0;
			int nConditionRights = 0;
			int nModelstoreRights = 0;
			int nSystemRights = 0;

			cProgressText = Language.GetLang("LANG_LOGGING_ON");
			OnPropertyChanged("ProgressText");

			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oConnection,
											"SELECT * FROM users u WHERE username=?",
											new __Array(new __Usual[] { cUserName, cUserName }));
			if (!oQuery.Success || oQuery.EOF)
			{
				oQuery.Close();
				lAllowed = false;
			}
			else
			{
				nAdminRights 		= oQuery.FieldGetIntByName("administrator_rights");
				nRoomRights 		= oQuery.FieldGetIntByName("room_rights");
				nEquipmentRights	= oQuery.FieldGetIntByName("equipment_rights");
				nTenderRights		= oQuery.FieldGetIntByName("tender_rights");
				nRoomSurfaceRights 	= oQuery.FieldGetIntByName("room_surface_treatment_rights");
				nTdbRights			= oQuery.FieldGetIntByName("tdb_rights");
				nConsigRights 		= oQuery.FieldGetIntByName("consignation_rights");
				nItsRights 			= oQuery.FieldGetIntByName("its_rights");
				nConditionRights 	= oQuery.FieldGetIntByName("condition_rights");
				nModelstoreRights 	= oQuery.FieldGetIntByName("modelstore_rights");
				nSystemRights 		= oQuery.FieldGetIntByName("system_rights");

				// Only this exact combination is refused; any one differing value, for example
				// room_rights 3 instead of 4, lets the login through, and the last four rights
				// columns take no part.
				if (nAdminRights == 2 && nRoomRights == 4 && nEquipmentRights == 4
					&& nTenderRights == 4 && nRoomSurfaceRights == 4
					&& nTdbRights == 4 && nConsigRights == 4)
				{
					lAllowed = false;
				}
			}

			if (!lAllowed)
			{
				Vulcan.VO.TextBox oBox = new Vulcan.VO.TextBox(new __Usual[] { __Usual._NIL, "", Language.GetLang("LANG_NOT_ALLOWED_IN_THIS_DB") });
				oBox.TYPE = MB_ICONERROR;
				oBox.Show();
				ShowControls();
				return false;
			}

			// Create the user.
			oUser = new User(cUserName,
						nAdminRights,
						nRoomRights,
						nEquipmentRights,
						nTenderRights,
						nRoomSurfaceRights,
						nTdbRights,
						nConsigRights,
						nItsRights,
						nConditionRights,
						nModelstoreRights,
						nSystemRights,
						cPassword,
						oConnection);

			// The row is still current here, because the query is closed only after these reads.
			oUser.FirstName = oQuery.FieldGetStringByName("first_name");
			oUser.LastName = oQuery.FieldGetStringByName("last_name");
			oUser.Email = oQuery.FieldGetStringByName("email");

			oAppData = new AppData(oConnection, cServerName, cDatabaseName, oUser);

			// Put the user's name and e-mail on the connection.
			oConnection.UserFullName = oUser.FirstName + " " + oUser.LastName;
			oConnection.UserEmail = oUser.Email;
			oQuery.Close();

			return true;
		}

		/// <summary>
		/// True only when username, password, database and server are all non-empty by VO's Empty
		/// test.
		/// </summary>
		public virtual bool CanLogin(object param)
		{
			if (!VulcanRTFuncs.Functions.Empty(cUsername) && !VulcanRTFuncs.Functions.Empty(cPassword) && !VulcanRTFuncs.Functions.Empty(cSelectedDatabase) && !VulcanRTFuncs.Functions.Empty(cSelectedServer))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Swaps the input fields for a connecting progress text. Collapsing LoginDetailsVisibility
		/// here is what makes later presses skip the connect step in PerformLogin.
		/// </summary>
		public virtual void HideControls()
		{
			_LoginDetailsVisibility = System.Windows.Visibility.Collapsed;
			OnPropertyChanged("LoginDetailsVisibility");

			_ErrorTextVisibility = System.Windows.Visibility.Collapsed;
			OnPropertyChanged("ErrorTextVisibility");

			cProgressText = Language.GetLang("LANG_CONNECTING");
			OnPropertyChanged("ProgressText");

			_ProgressTextVisibility = System.Windows.Visibility.Visible;
			OnPropertyChanged("ProgressTextVisibility");
			Torvoza.Wpf.WpfUtil.DoEvents();
		}

		/// <summary>
		/// The first press is recognised by the login fields still being visible; every failure
		/// path calls ShowControls, so the next press connects again from the start.
		/// </summary>
		private unsafe void PerformLogin(object oParam)
		{
			cSQLConnection oConnection 	= null;
			Vo.Library.FabRegistry oRegistry 	= null;
			// These locals shadow the fields of the same names, so the trimmed and lower-cased
			// values below never change the bound properties.
			string cUsername 		= "";
			string cPassword 		= "";
			string cServer 			= "";
			string cDatabase 		= "";
			string cError 			= "";
			string cDetail 			= "";

			if (LoginDetailsVisibility == System.Windows.Visibility.Visible)	// first button press
			{
				// Only the first time
				HideControls();

				// Connect
				cUsername = VulcanRTFuncs.Functions.Lower(Username);
				// Username is lower-cased but not trimmed, password trimmed, server trimmed and
				// lower-cased, database trimmed only; these forms are what get connected with and
				// saved.
				cPassword = VulcanRTFuncs.Functions.AllTrim(Password);
				cServer = VulcanRTFuncs.Functions.Lower(VulcanRTFuncs.Functions.AllTrim(SelectedServer));
				cDatabase = VulcanRTFuncs.Functions.AllTrim(SelectedDatabase);

				oConnection = new cSQLConnection();
				if (!oConnection.ConnectAllParams("prisatra", cUsername, cPassword, cServer, cDatabase))
				{
					// Connection to Database Failed: Open Connect Form again and display error

					cDetail = oConnection.Error.Message;

					// Perceived Error
					if (VulcanRTFuncs.Functions.At("password authentication failed", cDetail) != 0)
					{
						// At returns 0 when the text is absent, so a driver message containing
						// "password authentication failed" maps to LANG_BAD_PASSWORD. Any
						// unrecognised message falls to LANG_UNABLE_TO_CONNECT, and the raw text
						// still appears as expanded info.
						cError = Language.GetLang("LANG_BAD_PASSWORD");
					}
					else if (VulcanRTFuncs.Functions.At("Failed to establish a connection to", cDetail) != 0)
					{
						cError = Language.GetLang("LANG_CONNECTION_ERROR_CONNECT_TO_SERVER");
					}
					else
					{
						cError = Language.GetLang("LANG_UNABLE_TO_CONNECT");
					}

					ShowControls();
					// Setting false and then true, each with its own notification, gives the view
					// a change to act on even when the flag was already true, so focus returns to
					// the password box.
					lPasswordFocus = false;
					OnPropertyChanged("PasswordHasFocus");
					lPasswordFocus = true;
					OnPropertyChanged("PasswordHasFocus");

					TaskDialogOptions oMessageBoxSettings = new TaskDialogOptions();
					oMessageBoxSettings.MainInstruction	=	Language.GetLang("LANG_CONNECTION_ERROR_HEADER");
					oMessageBoxSettings.Content			=	cError;
					oMessageBoxSettings.Title			=	Language.GetLang("LANG_ERROR");
					oMessageBoxSettings.CommonButtons	=	TaskDialogCommonButtons.Close;
					oMessageBoxSettings.ExpandedInfo	=	cDetail;
					oMessageBoxSettings.MainIcon		=	VistaTaskDialogIcon.Error;
					oMessageBoxSettings.DefaultButtonIndex = 1;

					TaskDialog.Show(oMessageBoxSettings);

					return;
				}

				// user rights of role is already read during initAppData
				if (!InitAppData(oConnection, cServer, cDatabase, cUsername, cPassword))
				{
					// InitAppData has already shown its message and restored the controls.
					return;
				}

				// Save to default server and database lists
				if (VulcanRTFuncs.Functions.AScan(aDatabases, cDatabase) == 0) { VulcanRTFuncs.Functions.AAdd(aDatabases, cDatabase); }

				// These are the values the constructor reads back on the next start.
				oRegistry = new Vo.Library.FabRegistry("Software\\ODBC\\ODBC.INI\\prisatra\\", (void*)HKEY_CURRENT_USER);
				oRegistry.WriteString("", "Username", cUsername);
				oRegistry.WriteString("", "Servername", cServer);
				oRegistry.WriteString("", "Database", cDatabase);

				// The local oRegistry is reused, now rooted at Software\galteNix, for both list
				// writes below.
				oRegistry = new Vo.Library.FabRegistry("Software\\galteNix\\", (void*)HKEY_CURRENT_USER);
				oRegistry.WriteStringArray("", "DatabaseList", aDatabases);


				// AScan returns 0 when the server is not listed yet, and only then is it appended,
				// so the list gains no duplicates.
				if (VulcanRTFuncs.Functions.AScan(aServers, cServer) == 0) { VulcanRTFuncs.Functions.AAdd(aServers, cServer); }

				oRegistry.WriteStringArray("", "ServerList", aServers);

				oAppData.LoadProjects();
				aProjects = oAppData.Projects;

				// A database with no projects is rejected and the login fields are shown again.
				// Otherwise element 0, the first project, becomes the selection and is used as-is
				// when it is the only one.
				if (VulcanRTFuncs.Functions.ALen(aProjects) == 0)
				{
					global::Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_INVALID_GALTENIX_DATABASE"), null);
					ShowControls();
					return;
				}

				// Select first project
				oSelectedProject = (Project)__Usual.ToObject(aProjects.__GetElement(0));

				// Show projects now
				if (VulcanRTFuncs.Functions.ALen(aProjects) > 1)
				{
					// With several projects the list is shown and the method returns with progress
					// hidden. LoginDetailsVisibility stays collapsed, so the next press skips the
					// block above and logs whichever project is then selected.
					OnPropertyChanged("Projects");
					_ProjectsVisibility = System.Windows.Visibility.Visible;
					OnPropertyChanged("ProjectsVisibility");

					oSelectedProject = (Project)__Usual.ToObject(aProjects.__GetElement(0));
					OnPropertyChanged("SelectedProject");

					// Next time logon again
					_ProgressTextVisibility = System.Windows.Visibility.Collapsed;
					OnPropertyChanged("ProgressTextVisibility");

					lProjectsFocus = true;
					OnPropertyChanged("ProjectsHasFocus");
					return;
				}
			}

			// if we got here, then
			// 1. we're opening the dialog and clicking the logon button (1 project in database) or
			// 2. we're opening the dialog a second time

			cSQLConnection oSqlConnection = oAppData.Connection;
			// Records the selected project's number and the client version in user_log, then
			// closes the dialog with SelectedProject still set.
			string cSql = "INSERT INTO user_log (project_id, client) VALUES(?,?)";
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oSqlConnection, cSql, new __Array(new __Usual[] { oSelectedProject.Number, GaltenixInfo.GetVersion() }));
			oQuery.Close();

			Close();
		}

		/// <summary>
		/// Reverses HideControls by bringing back the input fields and clearing and hiding the
		/// progress text. Making LoginDetailsVisibility visible again means the next press starts
		/// over at connecting.
		/// </summary>
		public virtual void ShowControls()
		{
			_LoginDetailsVisibility = System.Windows.Visibility.Visible;
			OnPropertyChanged("LoginDetailsVisibility");

			_ErrorTextVisibility = System.Windows.Visibility.Collapsed;
			OnPropertyChanged("ErrorTextVisibility");

			cProgressText = "";
			OnPropertyChanged("ProgressText");

			_ProgressTextVisibility = System.Windows.Visibility.Collapsed;
			OnPropertyChanged("ProgressTextVisibility");
			Torvoza.Wpf.WpfUtil.DoEvents();
		}
	}
} // Vo.ProjectLibrary
