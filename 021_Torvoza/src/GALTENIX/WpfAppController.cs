/*
 * Sets up the application controller, a ClickOnce file-group downloader and a rule-run dialog
 * wrapper. The controller creates one shared runtime App object, attaches a fresh set of managers
 * to a project, and on project window setup stores the project, offers to install the ArchiCAD
 * add-on, then applies runtime settings. The add-on prompt keeps the user's choice in the current
 * user's registry so it can be skipped later. The downloader shows a modal progress dialog,
 * updates it from deployment events and closes it when the download completes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using System.Media;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Services;
using System.ServiceModel;

using TaskDialogInterop;
using Vo.Library;

namespace GALTENIX
{
    using global::System;
    using global::System.Collections;
    using global::System.IO;
    using global::System.Reflection;
    using global::System.Windows;
    using global::Vulcan.VO;
    using global::VulcanRTFuncs;
    using global::Vo.ProjectLibrary;
    using global::Vo.Library;
    

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 
    public class WpfAppController : Vo.ProjectLibrary.AppControl
    {

        protected Torvoza.Galtenix.Classes.Project oProject;
        /// <summary>
        /// Static, so one App object is shared by every controller instance; the first constructor
        /// call creates it and later calls reuse it.
        /// </summary>
        protected static Vulcan.VO.App oApp;

        protected WpfAppController(Torvoza.Galtenix.Services.IProjectBuilder oProjectBuilder) : base(oProjectBuilder) 
        {
            if (oApp == null)
                oApp = new Vulcan.VO.App();
        }

        public virtual Torvoza.Galtenix.Classes.Project Project
        {
            get
            {
                return (Torvoza.Galtenix.Classes.Project)(oProject);
            }
        }

        /// <summary>
        /// Each manager is built with the project itself, so managers reach the project through it.
        /// The report manager gets the project wrapped as a runtime usual value.
        /// </summary>
        public override void InitManagers(Torvoza.Galtenix.Classes.Project oProject)
        {			
            oProject.ReportManager = new JrxmlReportManager(__Usual.op_Implicit(oProject));
            oProject.RoomManager = new RoomManager(oProject);
            oProject.ArticleManager = new ArticleManager(oProject);
            oProject.ExistingArticleManager = new ExistingArticleManager(oProject);
            oProject.TdbManager = new Torvoza.Galtenix.Classes.TdbManager(oProject);
            oProject.FileServiceManager = new Torvoza.Galtenix.Classes.FileServiceManager(oProject);
            oProject.ConsignationManager = new Torvoza.Galtenix.Classes.ConsignationManager(oProject);
            oProject.ChangeListManager = new ChangeListManager(oProject);
        }

        /// <summary>
        /// Stores the project for the Project property first; the add-on check then runs before the
        /// runtime settings below are applied.
        /// </summary>
        public override void InitProjectWindow(Torvoza.Galtenix.Classes.Project oProject)
        {
            this.oProject = oProject;
            ArhciCADRegistration();
            VulcanRTFuncs.Functions.SetMacroCompiler(typeof(NoMacroCompiler));
            VulcanVOGUIClasses.Functions.__InitFunctionPointer();
            VulcanVOGUIClasses.Functions.__WCRegisterCustomControl();
            VulcanRTFuncs.Functions.SetInternational("WINDOWS");
            VulcanRTFuncs.Functions.SetDigit(12);
            VulcanRTFuncs.Functions.SetExact(true);
        }
        
        /// <summary>
        /// Returns early when the skip flag is 1, when no ArchiCAD installer instance exists, or
        /// when every add-on is current. With no stored flag, the user is asked. A stored flag
        /// other than 1 decides without asking: 0 installs, any other value does nothing.
        /// </summary>
        public virtual unsafe void ArhciCADRegistration()
        {
            bool ds = true;
			
			var reg = new FabRegistry(@"Software\\galteNix\\", (void*)0x80000001);		//HKEY_CURRENT_USER	

            // if addin installation has been skipped before - ignore
            if (reg.GetInt("", "archicad-addon-skip-installation", 0) == 1) {
                return;
            }			
										 
			// check if ArchiCAD addon is installed
			// if any ArchiCAD instance registered
			var archiCADInstaller = Installer.GetInstance();
			if (archiCADInstaller == null) {
				return;
			}
			
			// check if addins installed and up to date
			if (archiCADInstaller.AllAddOnInstalledAndUpToDate()) {
				return;
			}
								
			// if user skipped installatation in the past - they will not be prompted anymore
			bool confirmed = false;
					
			if (!reg.EntryExist("", "archicad-addon-skip-installation")) {
				
				var availableArchiCADInstances = Installer.GetInstanceNames();
				
				// With no instance names, no dialog appears, confirmed stays false and nothing is
				// registered.
				if (availableArchiCADInstances.Count > 0) {
					
					var dlgOptions = new TaskDialogOptions();
					dlgOptions.MainInstruction = Languages.Language.GetLang("LANG_ACHICAD_ADDON_NOT_INSTALLED");
					dlgOptions.Content = Languages.Language.GetLang("LANG_INSTALL_ARCHICAD_QUESTION");
					// Each instance name becomes its own bulleted line under the question.
					foreach (var c in availableArchiCADInstances) {
						dlgOptions.Content += "\n * " + c;						
					}
					
					dlgOptions.Title = Languages.Language.GetLang("LANG_INSTALL_ARCHICAD_PLUGIN");				
					dlgOptions.VerificationText = Languages.Language.GetLang("LANG_REMEMBER_CHOICE");
					dlgOptions.CommonButtons = TaskDialogCommonButtons.YesNo;
					dlgOptions.MainIcon = VistaTaskDialogIcon.Information;
					
					var result = TaskDialogInterop.TaskDialog.Show(dlgOptions);

					// Only the Yes button counts as consent; No or closing the dialog leaves
					// confirmed false.
					confirmed = result.Result == TaskDialogSimpleResult.Yes;

					// Only when the remember box is ticked is the answer stored: Yes writes 0, so
					// later starts install silently; No writes 1, so later starts return at the
					// first check.
					if (result.VerificationChecked == ds) {
						reg.WriteInt("", "archicad-addon-skip-installation", confirmed ? 0 : 1);
					}					
				}
			} else {
				confirmed = reg.GetInt("", "archicad-addon-skip-installation", 0) == 0;
			}		

			if (confirmed) {
				// When some add-on is already installed, ArchiCAD must not be running. If
				// EnsureArchiCADNotRunning returns false, nothing is registered and nothing is
				// stored, so the check runs again at the next start.
				if (archiCADInstaller.AnyAddOnInstalled()) {
					if (!Installer.EnsureArchiCADNotRunning()) {
						return;
					}
				}
				
				archiCADInstaller.Register();
			}
        }        
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 
public class FileGroupDownloader
{

    /// <summary>
    /// Set false when a download starts and true in the completed handler, so callers can poll
    /// Finished.
    /// </summary>
    protected bool lFinished;
    protected Vo.Library.ModalProgressDialog oProgress;

    public virtual bool Finished
    {
        get
        {
            return (bool)(lFinished);
        }
    }

    /// <summary>
    /// Uses the ClickOnce deployment of the running application; handlers, the dialog and the
    /// download start only when the group is not yet on disk.
    /// </summary>
    public virtual void DownloadFileGroupAsync(string fileGroup, Vulcan.VO.ShellWindow oOwner)
    {

        System.Deployment.Application.ApplicationDeployment ad = System.Deployment.Application.ApplicationDeployment.CurrentDeployment;

        // Only act if the specified file group has not already been
        // downloaded.

        if (!ad.IsFileGroupDownloaded(fileGroup))
        {
            ad.DownloadFileGroupProgressChanged += new System.Deployment.Application.DeploymentProgressChangedEventHandler(deployment_DownloadFileGroupProgressChanged);
            ad.DownloadFileGroupCompleted += new System.Deployment.Application.DownloadFileGroupCompletedEventHandler(deployment_DownloadFileGroupCompleted);

            this.lFinished = false;
            this.oProgress = new Vo.Library.ModalProgressDialog(oOwner, Languages.Language.GetLang("LANG_DOWNLOADING"));
            this.oProgress.Show((Vulcan.__Usual)3);
            ad.DownloadFileGroupAsync(fileGroup);                
        }
    }

    /// <summary>
    /// For 512000 of 1024000 bytes this gives 50 and the status "50% - 500K / 1000K". While
    /// BytesTotal is 0, the percentage stays 0.
    /// </summary>
    public virtual void deployment_DownloadFileGroupProgressChanged(object sender, System.Deployment.Application.DeploymentProgressChangedEventArgs e)
    {

        int iProgress = 0;

        // When the number of bytes to be downloaded is larger than 0, calculate
        // the percentage.

        if (e.BytesTotal > 0)
            iProgress = System.Convert.ToInt32((double)((double)e.BytesCompleted / (double)e.BytesTotal * 100d));

        // Build a status string.
        string status = string.Format("{0}% - {1:D}K / {2:D}K", iProgress, e.BytesCompleted / 1024, e.BytesTotal / 1024);

        // Report progress in ReportProgressHandler
        this.oProgress.ReportProgress(iProgress, status);
    }

    /// <summary>
    /// Runs on success and on failure alike. An error is shown first, then the flag is set and the
    /// dialog closed, so Finished being true does not mean the download succeeded.
    /// </summary>
    public virtual void deployment_DownloadFileGroupCompleted(object sender, System.Deployment.Application.DownloadFileGroupCompletedEventArgs e)
    {
        if ((e.Error != null) == true)
        {
            //Failure
            Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), e.Error.Message, null);
        }

        lFinished = true;
        oProgress.DoClose();
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 
public class RuleRunWindowDialog : DialogWindow
{
	public RuleRunWindowDialog(params Vulcan.__Usual[] args) : base(args) { }

    private Torvoza.Galtenix.RuleRunWindow oRuleRunWin;

    /// <summary>
    /// Passes the rule id and reverse flag straight to the wrapped rule-run window.
    /// </summary>
    public virtual void CheckProject(int nRuleId, bool lReverse)
    {
        oRuleRunWin.CheckProject(nRuleId, lReverse);
    }



    /// <summary>
    /// Returns NIL at once, without entering the base dialog's modal loop.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override Vulcan.__Usual ExecModal(params Vulcan.__Usual[] a)
    {
        return Vulcan.__Usual._NIL;
    }
}
