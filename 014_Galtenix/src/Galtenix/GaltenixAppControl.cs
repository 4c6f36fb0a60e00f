/*
 * Wires a Galtenix project into the VO shell. InitManagers gives the project its managers.
 * InitProjectWindow then runs Revit and ArchiCAD plugin registration, hooks assembly resolution,
 * and opens the project window maximized. Assembly resolution handles only a few assembly name
 * families. On a network deployment it downloads the "ifc" file group through FileGroupDownloader,
 * pumping VO messages until that downloader reports finished, and then loads the DLL from the
 * executable's folder.
 */
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Deployment.Application;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Library;
using System.Linq;
using TaskDialogInterop;
using static VulcanRTFuncs.Functions;
using ProjectWindow = Torvoza.Galtenix.ProjectWindow;

namespace galteNix
{
	public class GaltenixAppControl : AppControl
	{
		protected Vulcan.VO.ShellWindow oShellWindow;
		protected Frontend.Resources.WPF.GaltenixApp oWpfApp;
		/// <summary>
		/// Holds the App wrapped as a VO usual; it becomes the owner of the project window.
		/// </summary>
		protected Vulcan.__Usual oOwner;

		// VO's Init(oApp): the application object owns the shell window; the login, which the base
		// runs on creation, builds its projects with the client's project builder.
		public GaltenixAppControl(App oApp) : base(new Galtenix.Client.Warmup.ClientProjectBuilder())
		{
			oOwner = Vulcan.__Usual.op_Implicit(oApp);
		}

		public virtual void RevitRegistration()
		{
			// The installer DLL is looked for beside the executing assembly; if it is not there,
			// Revit registration is skipped without any message.
			string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\\\RevitPluginInstaller.dll";
			if (!System.IO.File.Exists(sPath))
				return;
			
			try
			{
				Assembly oAssembly = Assembly.LoadFile(sPath);
				Type oType = oAssembly.GetType("Torvoza.Galtenix.RevitPluginInstaller", false, true);

				string sResult = "";
				// Calls the static, parameterless Install on the type found by a case-insensitive
				// lookup; its returned string is the text to show.
				sResult = (string)oType.InvokeMember("Install", BindingFlags.InvokeMethod, null, oType, new object[0]);

				if (!Empty(sResult))
					Library.Functions.InformationBox("Plugin installation", sResult, null);
			}
			catch (Exception e)
			{
				string sMessage = "";

				// Exceptions thrown inside a reflection call arrive wrapped, so the inner
				// exception carries the message from Install itself.
				if (e.InnerException != null)
					sMessage = e.InnerException.Message;
				else
					sMessage = e.Message;

				new ErrorBox(Vulcan.__Usual._NIL, "Revit registration failed: " + sMessage).Show();
			}
		}

		public override void InitManagers(Torvoza.Galtenix.Classes.Project oProject)
		{
			oProject.ReportManager = new JrxmlReportManager(Vulcan.__Usual.op_Implicit(oProject));
			oProject.RoomManager = new RoomManager(oProject);
			oProject.ArticleManager = new ArticleManager(oProject);
			oProject.ExistingArticleManager = new ExistingArticleManager(oProject);
			oProject.TdbManager = new TdbManager(oProject);
			oProject.FileServiceManager = new FileServiceManager(oProject);
			oProject.ConsignationManager = new ConsignationManager(oProject);
			oProject.ChangeListManager = new ChangeListManager(oProject);
		}

		public override void InitProjectWindow(Torvoza.Galtenix.Classes.Project oProject)
		{
			RevitRegistration();
			ArhciCADRegistration();

			// Registered before the window is created, so assemblies the window fails to load go
			// through CurrentDomain_AssemblyResolve.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

			var oProjectWindow = new ProjectWindow(oOwner, Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
			oShellWindow = oProjectWindow;
			oProjectWindow.Show((int)SHOW.MAXIMIZED);
			// OnOpen runs only after the window has been shown.
			oProjectWindow.OnOpen();
		}

		public virtual Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly oResult = null;

			string sDll = "";
			if (At(",", args.Name) == 0)
				return oResult;

			sDll = SubStr(args.Name, 1, At(",", args.Name) - 1) + ".dll";

			// The name checks are case-sensitive. Satellite names ending in "resources.dll" are
			// excluded, so resource lookups never start a download.
			if ((!sDll.Contains("edm") && !sDll.Contains("Evrevel") && !sDll.Contains("X3DSharp") && !sDll.Contains("EDMviewer")) || sDll.Contains("resources.dll"))
				return null;

			// Outside a network deployment the method returns null and the load fails as usual.
			if (ApplicationDeployment.IsNetworkDeployed)
			{
				Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("Download additional components"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DOWNLOAD_ADDITIONAL_COMPONENTS") + "\r\n" + "File: " + args.Name, null);
				FileGroupDownloader p = new FileGroupDownloader();
				p.DownloadFileGroupAsync("ifc", oShellWindow);

				// The download runs asynchronously, so this loop keeps pumping messages for the
				// progress dialog and the deployment events. It ends once the completed handler
				// sets Finished, or at once if the group was already present.
				while (!(p.Finished))
				{
					VulcanVOGUIClasses.Functions.ApplicationExec(1);
				}

				string sFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + sDll;
				// A missing file is only reported; LoadFile below then throws, that error is shown
				// too, and the method returns null.
				if (!System.IO.File.Exists(sFile))
					Library.Functions.ErrorMsgBox(args.Name, "File does not exist: " + sFile, null);

				try
				{
					oResult = Assembly.LoadFile(sFile);
				} 
				catch (Exception e)
				{
					Library.Functions.ErrorMsgBox("ERROR", e.ToString(), null);
				}
			}

			return oResult;
		}

		public virtual unsafe void ArhciCADRegistration ()
		{
			var registry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001);
			// A stored 1 means skip. A missing entry reads as 0.
			if (registry.GetInt("", "archicad-addon-skip-installation", 0) == 1)
				return;

			var oInstaller = Torvoza.Galtenix.AddOns.ArchiCAD.Installer.GetInstance();
			if (oInstaller is null || oInstaller.AllAddOnInstalledAndUpToDate())
				return;

			bool bInstall = false;

			// The user is asked only when no choice has been remembered, and only when ArchiCAD
			// instances are found. A remembered 0 means install.
			if (!registry.EntryExist("", "archicad-addon-skip-installation"))
			{
				List<string> sInstanceNames = Torvoza.Galtenix.AddOns.ArchiCAD.Installer.GetInstanceNames();
				if (sInstanceNames.Count > 0)
				{
					var oOptions = new TaskDialogOptions();
					oOptions.MainInstruction = Torvoza.Galtenix.Language.Language.GetLang("LANG_ACHICAD_ADDON_NOT_INSTALLED");
					oOptions.Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_INSTALL_ARCHICAD_QUESTION");
					foreach (var item in sInstanceNames)
						oOptions.Content += "\n * " + item;
					oOptions.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_INSTALL_ARCHICAD_PLUGIN");
					oOptions.VerificationText = Torvoza.Galtenix.Language.Language.GetLang("LANG_REMEMBER_CHOICE");
					oOptions.CommonButtons = TaskDialogCommonButtons.YesNoCancel;
					oOptions.MainIcon = VistaTaskDialogIcon.Information;

					var result = TaskDialog.Show(oOptions);

					// Only Yes installs. No and Cancel both leave bInstall false; with the box
					// checked they store 1, so later starts skip silently.
					bInstall = result.Result == TaskDialogSimpleResult.Yes;
					if (result.VerificationChecked == true)
						registry.WriteInt("", "archicad-addon-skip-installation", bInstall ? 0 : 1);
				}
			}
			else
			{
				bInstall = registry.GetInt("", "archicad-addon-skip-installation", 0) == 0;
			}

			if (bInstall)
			{
				// When some add-on is already installed, ArchiCAD must not be running; otherwise
				// registration is abandoned.
				if (oInstaller.AnyAddOnInstalled() && !Torvoza.Galtenix.AddOns.ArchiCAD.Installer.EnsureArchiCADNotRunning())
					return;

				oInstaller.Register();
			}
		}
	}

	// The show states this file passes to VO's Window.Show: the Win32 show commands (a dialog is modal
	// by itself and is shown in the normal state; the shell window opens maximized).
	internal enum SHOW
	{
		MODAL = 1,
		MAXIMIZED = 3
	}

	public class FileGroupDownloader
	{
		/// <summary>
		/// Polled through Finished by the assembly resolver's wait loop; the completed handler sets
		/// it.
		/// </summary>
		protected bool lFinished;
		protected ModalProgressDialog oProgress;

		public virtual bool Finished
		{
			get
			{
				return lFinished;
			}
		}

		public virtual void DownloadFileGroupAsync(string fileGroup, ShellWindow oOwner)
		{
			ApplicationDeployment oDepl = ApplicationDeployment.CurrentDeployment;

			if (!oDepl.IsFileGroupDownloaded(fileGroup))
			{
				oDepl.DownloadFileGroupProgressChanged += deployment_DownloadFileGroupProgressChanged;
				oDepl.DownloadFileGroupCompleted += deployment_DownloadFileGroupCompleted;
				// Reset before the download starts, so the waiting loop cannot see a stale true.
				lFinished = false;

				oProgress = new ModalProgressDialog(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_DOWNLOADING"));
				// The dialog is created before the download starts, so the progress handler always
				// has a dialog to report to.
				oProgress.Show((int)SHOW.MODAL);

				oDepl.DownloadFileGroupAsync(fileGroup);
			}
			else
			{
				lFinished = true;
			}
		}

		public virtual void deployment_DownloadFileGroupProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
		{
			int iProgress = 0;

			if (e.BytesTotal > 0)
			{
				// The guard avoids dividing by an unknown zero total. Example: 512000 of 2048000
				// bytes gives 25, shown as "25% - 500K / 2000K".
				iProgress = Convert.ToInt32(((double)e.BytesCompleted / e.BytesTotal) * 100);
			}

			string sMessage = string.Format("{0}% - {1:D}K / {2:D}K", iProgress, e.BytesCompleted / 1024, e.BytesTotal / 1024);

			oProgress.ReportProgress(iProgress, sMessage);
		}

		public virtual void deployment_DownloadFileGroupCompleted(object sender, System.Deployment.Application.DownloadFileGroupCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Error.Message, null);
			}

			// Set even after an error, so the waiting loop still ends and the resolver moves on to
			// its file check.
			lFinished = true;
			oProgress.DoClose();
		}
	}
}
