/*
 * Drives a login screen: it restores the last username, server and database from the registry,
 * enables the login command only when all four inputs are non-empty, connects, loads the user's
 * rights and responsibility groups, and lists the projects the user may see. PerformLogin works in
 * two passes: the first connects and, when more than one project comes back, shows the project
 * list and returns; a later call, made while the inputs are hidden, skips to logging the selected
 * project and closing. ShowControls and HideControls switch between the input panel and the
 * progress text, raising property-change notifications and pumping UI events so the change appears
 * during blocking work.
 */
using Torvoza.Galtenix.Classes;
using System.Windows;
using System;
using Vulcan;
using Torvoza.MVVM;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Wpf;
using System.Diagnostics;
using Vulcan.VO;
using Library;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]

public class LoginViewModel : ViewModelBase
	{
		public unsafe LoginViewModel() : base()
		{
			
			cUsername = "";
			
			
			cPassword = "";
			
			
			cSelectedServer = "";
			
			
			cSelectedDatabase = "";
			
			
			cErrorText = "";
			
			
			cProgressText = "";
			
			this.oRegistry = new FabRegistry("Software\\", (void*)2147483649L);
			
			// The registry reads default to empty strings, so on a first run the inputs start
			// blank.
			this.cUsername = this.oRegistry.GetString("ODBC\\ODBC.INI\\prisatra\\", "Username", "");
			
			this.cSelectedServer = this.oRegistry.GetString("ODBC\\ODBC.INI\\prisatra\\", "Servername", "");
			
			this.cSelectedDatabase = this.oRegistry.GetString("ODBC\\ODBC.INI\\prisatra\\", "Database", "");
			
			_LoginDetailsVisibility = System.Windows.Visibility.Visible;
			
			_ProjectsVisibility = System.Windows.Visibility.Collapsed;
			
			this.cErrorText = "";
			
			_ErrorTextVisibility = System.Windows.Visibility.Collapsed;
			
			this.cProgressText = "";
			
			_ProgressTextVisibility = System.Windows.Visibility.Collapsed;
			
			// The remembered server and database lists come from the registry and are sorted for
			// display; null is passed as the default when no value is stored.
			this.aServers = VulcanRTFuncs.Functions.ASort((Vulcan.__Usual) this.oRegistry.GetStringArray("galteNix\\", "ServerList", (Vulcan.__Array) null));
			
			this.aDatabases = VulcanRTFuncs.Functions.ASort((Vulcan.__Usual) this.oRegistry.GetStringArray("galteNix\\", "DatabaseList", (Vulcan.__Array) null));
			
			// CanLogin gates this command; every input setter calls RaiseCanExecuteChanged, so the
			// button is re-evaluated as the user types.
			oLogin = new DelegateCommand(this.PerformLogin, this.CanLogin);
			
			// Focus goes to the username box when no username was remembered, otherwise straight
			// to the password box.
			if( VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.cUsername) )
			{
				
				this.lUsernameFocus = true;
			}
			else
			{
				
				this.lPasswordFocus = true;
			}
		}
		protected FabRegistry oRegistry;
		protected Project oSelectedProject;
		protected string cUsername;
		protected string cPassword;
		protected string cSelectedServer;
		protected string cSelectedDatabase;
		protected string cErrorText;
		protected string cProgressText;
		protected System.Windows.Visibility _LoginDetailsVisibility;
		protected System.Windows.Visibility _ErrorTextVisibility;
		protected System.Windows.Visibility _ProgressTextVisibility;
		protected System.Windows.Visibility _ProjectsVisibility;
		protected Vulcan.__Array aServers;
		protected Vulcan.__Array aDatabases;
		protected AppData oAppData;
		protected User oUser;
		protected Vulcan.__Array aProjects;
		protected DelegateCommand oLogin;
		protected bool lUsernameFocus;
		protected bool lPasswordFocus;
		protected bool lProjectsFocus;
		public virtual AppData AppData { get { return this.oAppData; } }
		public virtual Visibility LoginDetailsVisibility { get { return this._LoginDetailsVisibility; } }
		public virtual User User { get { return this.oUser; } }
		public virtual string AppVersion { get { return "v." + Torvoza.Galtenix.GaltenixInfo.GetInformationalVersion(); } }
		public virtual Visibility ProgressTextVisibility { get { return this._ProgressTextVisibility; } }
		public virtual string Password { get { return this.cPassword; } set {this.cPassword = value;
			
			this.Login.RaiseCanExecuteChanged();} }
		public virtual void ShowControls( )
		{
			
			this._LoginDetailsVisibility = System.Windows.Visibility.Visible;
			
			OnPropertyChanged("LoginDetailsVisibility");
			
			this._ErrorTextVisibility = System.Windows.Visibility.Collapsed;
			
			OnPropertyChanged("ErrorTextVisibility");
			
			this.cProgressText = "";
			
			OnPropertyChanged("ProgressText");
			
			this._ProgressTextVisibility = System.Windows.Visibility.Collapsed;
			
			OnPropertyChanged("ProgressTextVisibility");
			
			WpfUtil.DoEvents();
		}
		public virtual string SelectedServer { get { return this.cSelectedServer; } set {this.cSelectedServer = value;
			
			this.Login.RaiseCanExecuteChanged();} }
		public virtual string Username { get { return this.cUsername; } set {this.cUsername = value;
			
			this.Login.RaiseCanExecuteChanged();} }
		public virtual string ProgressText { get { return this.cProgressText; } }
		public virtual bool ProjectsHasFocus { get { return this.lProjectsFocus; } }
		public virtual string SelectedDatabase { get { return this.cSelectedDatabase; } set {this.cSelectedDatabase = value;
			
			this.Login.RaiseCanExecuteChanged();} }
		private void ShowForgotPasswordWebpage( object oParam )
		{
			
			Process.Start(Language.GetLang("LANG_FORGOT_PASSWORD_URL"));
		}
		public virtual string[] Servers { get { return Library.Functions.VoArray2StringArray(this.aServers); } }
		public virtual string[] Databases { get { return Library.Functions.VoArray2StringArray(this.aDatabases); } }
		/// <summary>
		/// A new command is created on each read; it clears the selected project and closes the
		/// login.
		/// </summary>
		public virtual DelegateCommand CancelLogin { get { return new DelegateCommand(this.CloseLogin); } }
		public virtual DelegateCommand Login { get { return this.oLogin; } }
		public virtual DelegateCommand ShowForgotPasswordWebpageCommand { get { return new DelegateCommand(this.ShowForgotPasswordWebpage); } }
		public virtual Project SelectedProject { get { return this.oSelectedProject; } set {this.oSelectedProject = value;} }
		/// <summary>
		/// True only when username, password, database and server are all non-empty; for example, a
		/// blank password keeps the login button disabled.
		/// </summary>
		public virtual bool CanLogin( Object param )
		{
			
			if( !(VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.cUsername) || VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.cPassword) || VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.cSelectedDatabase) || VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.cSelectedServer)) )
			{
				
				return true;
			}
			else
			{
				
				return false;
			}
		}
		public virtual Object[] Projects { get { return Library.Functions.ToDotNetArray(this.aProjects); } }
		public virtual Visibility ProjectsVisibility { get { return this._ProjectsVisibility; } }
		public virtual Visibility ErrorTextVisibility { get { return this._ErrorTextVisibility; } }
		public virtual string ErrorText { get { return this.cErrorText; } }
		public virtual bool UsernameHasFocus { get { return this.lUsernameFocus; } }
		public virtual bool PasswordHasFocus { get { return this.lPasswordFocus; } }
		/// <summary>
		/// Creates AppData for the connection, then reads the user's row joined with the database
		/// role of the same name. It returns false, after showing a message and restoring the
		/// inputs, when the user query fails or finds no row, when the rights match the blocked
		/// pattern, or when the responsibility query fails. On success oUser and
		/// AppData.CurrentUser are set and the connection carries the user's full name and email.
		/// </summary>
		public virtual bool InitAppData( cSQLConnection oConnection, string cServerName, string cDatabaseName, string cUserName, string cPassword )
		{
			
			oAppData = new AppData(oConnection, cServerName, cDatabaseName);
			
			this.oAppData.RuntimeLogger = new RuntimeLogger();
			
			this.cProgressText = Language.GetLang("LANG_LOGGING_ON");
			
			OnPropertyChanged("ProgressText");
			
			SQLQuery oSQLQuery = null;
			
			oSQLQuery = new SQLQuery(new Vulcan.__Usual((object)oConnection), (Vulcan.__Usual) "SELECT u.*, r.* FROM users u JOIN pg_roles r ON u.username=r.rolname WHERE username=?", (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[2] { (Vulcan.__Usual) cUserName, (Vulcan.__Usual) cUserName}), new Vulcan.__Usual((object)this.oAppData.RuntimeLogger));
			
			int administrator_rights = 0;
			
			int room_rights = 0;
			
			int equipment_rights = 0;
			
			int tender_rights = 0;
			
			int room_surface_treatment_rights = 0;
			
			int tdb_rights = 0;
			
			int consignation_rights = 0;
			
			int InformationTechnology_rights = 0;
			
			int constructionsupervision_rights = 0;
			
			int modelstore_rights = 0;
			
			bool lAllowed = true;
			
			// A failed query and a missing user row both deny access.
			if( !oSQLQuery.Success || oSQLQuery.EOF )
			{
				
				oSQLQuery.Close();
				
				lAllowed = false;
			}
			else
			{
				
				administrator_rights = oSQLQuery.FieldGetIntByName("administrator_rights");
				
				room_rights = oSQLQuery.FieldGetIntByName("room_rights");
				
				equipment_rights = oSQLQuery.FieldGetIntByName("equipment_rights");
				
				tender_rights = oSQLQuery.FieldGetIntByName("tender_rights");
				
				room_surface_treatment_rights = oSQLQuery.FieldGetIntByName("room_surface_treatment_rights");
				
				tdb_rights = oSQLQuery.FieldGetIntByName("tdb_rights");
				
				consignation_rights = oSQLQuery.FieldGetIntByName("consignation_rights");
				
				InformationTechnology_rights = oSQLQuery.FieldGetIntByName("its_rights");
				
				constructionsupervision_rights = oSQLQuery.FieldGetIntByName("condition_rights");
				
				modelstore_rights = oSQLQuery.FieldGetIntByName("modelstore_rights");
				
				// Only this exact combination, administrator rights 2 and the six other listed
				// rights all 4, denies access; for example room_rights 3 with the rest matching
				// lets the user in. The IT, construction-supervision and model-store rights take
				// no part in this check.
				if( (((administrator_rights == 2 && room_rights == 4 && equipment_rights == 4 && tender_rights == 4 && room_surface_treatment_rights == 4 && tdb_rights == 4 && consignation_rights == 4))) )
				{
					
					lAllowed = false;
				}
			}
			
			if( !lAllowed )
			{
				
				TextBox oTB = new TextBox(Vulcan.__Usual._NIL, (Vulcan.__Usual) "", (Vulcan.__Usual) Language.GetLang("LANG_NOT_ALLOWED_IN_THIS_DB"));
				
				oTB.TYPE = (Vulcan.__Usual) 16u;
				
				oTB.Show();
				
				this.ShowControls();
				
				return false;
			}
			
			this.oUser = new User(cUserName, administrator_rights, room_rights, equipment_rights, tender_rights, room_surface_treatment_rights, tdb_rights, consignation_rights, InformationTechnology_rights, constructionsupervision_rights, modelstore_rights, cPassword, null);
			
			// The query is still positioned on the user row, so names, email and role flags are
			// read from it before it is closed.
			this.oUser.FirstName = oSQLQuery.FieldGetStringByName("first_name");
			
			this.oUser.LastName = oSQLQuery.FieldGetStringByName("last_name");
			
			this.oUser.Email = oSQLQuery.FieldGetStringByName("email");
			
			// User-administration rights follow the matching database role: granted when it can
			// create roles or is a superuser.
			this.oUser.UserAdmRights = oSQLQuery.FieldGetBoolByName("rolcreaterole") || oSQLQuery.FieldGetBoolByName("rolsuper");
			
			this.oAppData.CurrentUser = this.oUser;
			
			oConnection.UserFullName = this.oUser.FirstName + " " + this.oUser.LastName;
			
			oConnection.UserEmail = this.oUser.Email;
			
			oSQLQuery.Close();
			
			// Lists every responsibility with the user's mapped permission; where the user has no
			// mapping, the LEFT JOIN gives null and coalesce falls back to the user's
			// equipment_rights.
			oSQLQuery = new SQLQuery(new Vulcan.__Usual((object)oConnection), (Vulcan.__Usual) "SELECT r.*, coalesce(m.permission, (SELECT equipment_rights FROM users WHERE username = ?)) AS permission FROM article_responsibility r LEFT JOIN user_article_responsibility_map m ON m.responsibility = r.responsibility AND m.username = ? ORDER BY r.responsibility", (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[2] { (Vulcan.__Usual) cUserName, (Vulcan.__Usual) cUserName}), new Vulcan.__Usual((object)this.oAppData.RuntimeLogger));
			
			
			if( !oSQLQuery.Success )
			{
				
				string cQueryError = oSQLQuery.Error != null ? oSQLQuery.Error.Message : Language.GetLang("LANG_ERROR");
				
				oSQLQuery.Close();
				
				Library.Functions.ErrorMsgBox("", cQueryError, (Vulcan.VO.Window) null);
				
				this.ShowControls();
				
				return false;
			}
			
			int i;
			
			i = 1;
			
			Tuple<string, string, int>[] userResponsibilityGroups;
			
			// The array is sized from RowCount and filled with a 1-based counter, so the nth row
			// lands at index n - 1.
			userResponsibilityGroups = new Tuple<string, string, int>[oSQLQuery.RowCount];
			
			while( !oSQLQuery.EOF )
			{
				userResponsibilityGroups[i - 1] = new Tuple<string, string, int>(oSQLQuery.FieldGetStringByName("responsibility"), oSQLQuery.FieldGetStringByName("name"), (int) oSQLQuery.FieldGetByName("permission"));
				
				oSQLQuery.Skip(1);
				
				i++;
			}
			
			
			this.oUser.UserResponsibilityGroups = userResponsibilityGroups;
			
			oSQLQuery.Close();
			
			return true;
		}
		private unsafe void PerformLogin( Object oParam )
		{
			
			// The first pass runs only while the inputs are shown; after the project list has been
			// shown the inputs stay hidden, and the call falls through to logging the selection.
			if( (LoginDetailsVisibility == Visibility.Visible) )
			{
				
				HideControls();
				
				string cUsername = "";
				
				// The username and server are lowercased; the password, server and database are
				// trimmed. The same normalized values are later saved to the registry.
				cUsername = VulcanRTFuncs.Functions.Lower(this.cUsername);
				
				string cPassword = "";
				
				cPassword = VulcanRTFuncs.Functions.AllTrim(this.cPassword);
				
				string cServerName = "";
				
				cServerName = VulcanRTFuncs.Functions.Lower(VulcanRTFuncs.Functions.AllTrim(this.cSelectedServer));
				
				string cDatabaseName = "";
				
				cDatabaseName = VulcanRTFuncs.Functions.AllTrim(this.cSelectedDatabase);
				
				cSQLConnection oConnection = new cSQLConnection();
				
				
				if( !oConnection.ConnectAllParams("prisatra", cUsername, cPassword, cServerName, cDatabaseName) )
				{
					
					string cConError = "";
					
					cConError = oConnection.Error.Message;
					
					string cErrorText = "";
					
					// The driver's message is matched by substring, and At returns 0 when the text
					// is absent. The checks run in order, so a message containing the
					// password-failure text is reported as a bad password before any host check is
					// tried.
					if( VulcanRTFuncs.Functions.At("password authentication failed", cConError) != 0u )
					{
						
						cErrorText = Language.GetLang("LANG_BAD_PASSWORD");
					}
					else
					{
						
						if( VulcanRTFuncs.Functions.At("No such host is known", cConError) != 0u || VulcanRTFuncs.Functions.At("The requested name is valid, but no data of the requested type was found", cConError) != 0u )
						{
							
							cErrorText = Language.GetLang("LANG_CONNECTION_ERROR_TRANSLATE_HOST_NAME");
						}
						else
						{
							
							if( VulcanRTFuncs.Functions.At("Failed to establish a connection to", cConError) != 0u )
							{
								
								cErrorText = Language.GetLang("LANG_CONNECTION_ERROR_CONNECT_TO_SERVER");
							}
							else
							{
								
								cErrorText = Language.GetLang("LANG_UNABLE_TO_CONNECT");
							}
						}
					}
					
					this.ShowControls();
					
					// Setting the focus flag to false and then back to true raises two
					// notifications, so the binding sees a change even when the flag was already
					// true.
					this.lPasswordFocus = false;
					
					OnPropertyChanged("PasswordHasFocus");
					
					this.lPasswordFocus = true;
					
					OnPropertyChanged("PasswordHasFocus");
					
					var taskDialogOption = new TaskDialogInterop.TaskDialogOptions();
					
					taskDialogOption.MainInstruction = cErrorText;
					
					taskDialogOption.Title = Language.GetLang("LANG_ERROR");
					
					taskDialogOption.CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.Close;
					
					// The raw driver message goes into the expandable details, while the localized
					// text is the main instruction.
					taskDialogOption.ExpandedInfo = cConError;
					
					taskDialogOption.MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error;
					
					taskDialogOption.DefaultButtonIndex = 1;
					
					TaskDialogInterop.TaskDialog.Show(taskDialogOption);
					
					
					return;
				}
				// InitAppData has already shown its own message and restored the inputs when it
				// fails.
				if( !this.InitAppData(oConnection, cServerName, cDatabaseName, cUsername, cPassword) )
				{
					
					return;
				}
				
				this.oAppData.ReadPrefsFromDbAndRegistry();
				
				// The database and server are added to the remembered lists only when not already
				// present, then the lists and the last-used values are written back, so the next
				// start offers and preselects them.
				if( VulcanRTFuncs.Functions.AScan((Vulcan.__Usual) this.aDatabases, (Vulcan.__Usual) cDatabaseName) == 0u )
				{
					
					VulcanRTFuncs.Functions.AAdd(this.aDatabases, (Vulcan.__Usual) cDatabaseName);
				}
				
				FabRegistry oRegistry = null;
				
				oRegistry = new FabRegistry("Software\\ODBC\\ODBC.INI\\prisatra\\", (void*)2147483649L);
				
				oRegistry.WriteString("", "Username", cUsername);
				
				oRegistry.WriteString("", "Servername", cServerName);
				
				oRegistry.WriteString("", "Database", cDatabaseName);
				
				oRegistry = new FabRegistry("Software\\galteNix\\", (void*)2147483649L);
				
				oRegistry.WriteStringArray("", "DatabaseList", this.aDatabases);
				
				if( VulcanRTFuncs.Functions.AScan((Vulcan.__Usual) this.aServers, (Vulcan.__Usual) cServerName) == 0u )
				{
					
					VulcanRTFuncs.Functions.AAdd(this.aServers, (Vulcan.__Usual) cServerName);
				}
				
				oRegistry.WriteStringArray("", "ServerList", this.aServers);
				
				SQLQuery oSQLQuery = null;
				
				// Project visibility is decided by the database function can_see_this_project for
				// the connected user.
				oSQLQuery = new SQLQuery(new Vulcan.__Usual((object)this.oAppData.Connection), (Vulcan.__Usual) "SELECT id, constructor, name FROM project WHERE can_see_this_project(id) IS TRUE ORDER BY id", (Vulcan.__Usual) (Vulcan.__Array) null, new Vulcan.__Usual((object)this.oAppData.RuntimeLogger));
				
				if( !oSQLQuery.Success )
				{
					
					// A failed project query throws instead of returning to the input form.
					throw new ApplicationException("Unable to fetch projects", oSQLQuery.Error);
				}
				
				this.aProjects = new Vulcan.__Array(new Vulcan.__Usual[0] { });
				
				while( !oSQLQuery.EOF )
				{
					
					VulcanRTFuncs.Functions.AAdd(this.aProjects, new Vulcan.__Usual((object)new Torvoza.Galtenix.Classes.Project(this.oUser, (string) oSQLQuery.FieldGetByName("constructor"), (string) oSQLQuery.FieldGetByName("id"), (string) oSQLQuery.FieldGetByName("name"), this.oAppData)));
					
					oSQLQuery.Skip(1);
				}
				
				this.oAppData.Projects = this.aProjects;
				
				// When no visible projects are found, an error is shown and the input form
				// returns.
				if( VulcanRTFuncs.Functions.ALen(this.aProjects) == 0u )
				{
					
					Library.Functions.ErrorMsgBox("", Language.GetLang("LANG_INVALID_GALTENIX_DATABASE"), (Vulcan.VO.Window) null);
					
					this.ShowControls();
					
					return;
				}
				
				// The first project becomes the default selection; with exactly one project the
				// method goes on to the logging step without showing a list.
				this.SelectedProject = (Project)Vulcan.__Usual.ToObject(this.aProjects.__GetElement(0));
				
				oSQLQuery.Close();
				
				
				// With several projects, the list is shown and focused and the method returns,
				// leaving the next login call to finish with the chosen project.
				if( VulcanRTFuncs.Functions.ALen(this.aProjects) > 1u )
				{
					
					OnPropertyChanged("Projects");
					
					this._ProjectsVisibility = System.Windows.Visibility.Visible;
					
					OnPropertyChanged("ProjectsVisibility");
					
					this.oSelectedProject = (Project)Vulcan.__Usual.ToObject(this.aProjects.__GetElement(0));
					
					OnPropertyChanged("SelectedProject");
					
					this._ProgressTextVisibility = System.Windows.Visibility.Collapsed;
					
					OnPropertyChanged("ProgressTextVisibility");
					
					this.lProjectsFocus = true;
					
					OnPropertyChanged("ProjectsHasFocus");
					
					return;
				}
			}
			
			SQLQuery oSQLQuery1 = null;
			
			// Records the selected project's number and the client version; the query is closed at
			// once because nothing is read back.
			oSQLQuery1 = new SQLQuery(new Vulcan.__Usual((object)this.oAppData.Connection), (Vulcan.__Usual) "INSERT INTO user_log (project_id, client) VALUES(?,?)", (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[2] { (Vulcan.__Usual) this.oSelectedProject.Number, (Vulcan.__Usual) Torvoza.Galtenix.GaltenixInfo.GetVersion()}), new Vulcan.__Usual((object)this.oAppData.RuntimeLogger));
			
			oSQLQuery1.Close();
			
			this.Close();
		}
		public virtual void CloseLogin( Object param )
		{
			
			// Clearing the selection before closing means SelectedProject reads null after a
			// cancel.
			this.oSelectedProject = null;
			
			this.Close();
		}
		public virtual void HideControls( )
		{
			
			this._LoginDetailsVisibility = System.Windows.Visibility.Collapsed;
			
			OnPropertyChanged("LoginDetailsVisibility");
			
			this._ErrorTextVisibility = System.Windows.Visibility.Collapsed;
			
			OnPropertyChanged("ErrorTextVisibility");
			
			this.cProgressText = Language.GetLang("LANG_CONNECTING");
			
			OnPropertyChanged("ProgressText");
			
			this._ProgressTextVisibility = System.Windows.Visibility.Visible;
			
			OnPropertyChanged("ProgressTextVisibility");
			
			// Pumps pending UI work so the connecting text is drawn before the connection attempt
			// blocks the thread.
			WpfUtil.DoEvents();
		}
	}
