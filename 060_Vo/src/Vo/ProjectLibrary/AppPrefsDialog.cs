using System;
using System.IO;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Application Preferences Dialog.
	/// </summary>
	public class AppPrefsDialog : DynamicGUIDialog
	{
		/// <summary>
		/// VO's Init(oOwner, nDialogType, cCaption, oDrawer, oProject) as AppControl.EditAppPrefs
		/// makes it: the input dialog of the drawer, for the project whose local files and window
		/// placements its buttons reset.
		/// </summary>
		public AppPrefsDialog(params Vulcan.__Usual[] args) : base(args)
		{
			if (args.Length > 4)
			{
				this.oProject = (Project)__Usual.ToObject(args[4]);
			}
		}

		private const long HKEY_CURRENT_USER = 0x80000001L;

		protected Project oProject;

		/// <summary>
		/// Marks the User Settings for deletion from the Registry and exits the Application.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe void MarkDeleteUserSettingsFromRegistry(params __Usual[] a)
		{
			// Settings are only flagged here, never deleted, so the deletion must happen on a
			// later start that reads this value.
			Vo.Library.FabRegistry oFabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
			oFabRegistry.WriteInt("", "DeleteUserSettingsFromRegistry", 1);

			// Goes through OKButton so the user always sees the restart notice before the dialog
			// closes.
			OKButton();
		}

		/// <summary>
		/// Exit Application.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Usual OKButton(params __Usual[] a)
		{
			__Usual uOkay;
			// The notice is shown before the base OKButton runs, so it appears while the dialog is
			// still open.
			new InfoBox(new __Usual[] { __Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_EXIT_GALTENIX"), Torvoza.Galtenix.Language.Language.GetLang("LANG_RESTART_GALTENIX_FOR_NEW_SETTINGS") }).Show();
			uOkay = base.OKButton();
			return uOkay;
		}

		// ResetLocalFilesPage
		/// <summary>
		/// Asks to Delete all local Evrevel modelstore contents of this project.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void DeleteProjectLocalIfcFiles(params __Usual[] a)
		{
			// DbPath is this project's model store, so only the current project's local files are
			// offered for deletion.
			Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters oProjectEDMParms = new Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters(oProject);

			DeleteFiles(oProjectEDMParms.DbPath);
		}

		/// <summary>
		/// Asks to delete local created Evrevel model stores for all galteNix projects on the device.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void DeleteAllLocalIfcFiles(params __Usual[] a)
		{
			Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters oProjectEDMParms = new Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters(oProject);

			// BaseFilePath covers the stores of every project, and the folder under the user's
			// application data is cleared as well.
			DeleteFiles(oProjectEDMParms.BaseFilePath);
			DeleteFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EDM_Evrevel"));
		}

		// Utility Methods
		/// <summary>
		/// Calculates the Folder size and asks to delete the folder contents. 
		/// </summary>
		/// <param name="cPath">Path to Folder.</param>
		public virtual void DeleteFiles(string cPath)
		{
			// A missing folder is skipped silently, so calling this for stores that were never
			// created shows no dialog.
			if (!Directory.Exists(cPath)) { return; }
			double nBytes = Infrastructure.Utils.GetDirectorySize(cPath);
			string cMessage = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTAINS_FILES"),
				cPath, Infrastructure.Utils.FormatByteSize(nBytes));

			if (global::Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), cMessage, this))
			{
				// Close Connection for use, because Evrevel Files in Folder are already their too.
				if (oProject.EDM != null)
				{
					// The open project connection is dropped before deleting, because its files
					// sit in this folder and would block Directory.Delete.
					Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject).Disconnect();
				}

				try
				{
					// Recursive delete; any failure, such as a file still locked, is shown as an
					// error and does not escape the dialog.
					Directory.Delete(cPath, true);
				}
				catch (Exception exc)
				{
					global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), exc.ToString(), this);
				}
			}
		}

		/// <summary>
		/// Marks the Window Placements of this project for deletion from the Registry and exits the Application.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe void MarkDeleteUserWindowPlacementFromRegistry(params __Usual[] a)
		{
			Vo.Library.FabRegistry oFabRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
			oFabRegistry.WriteInt("Windows", "DeleteUserWindowPlacementFromRegistry", 1);
			// Only the current project's registry key is listed, so other projects keep their
			// window placements.
			oFabRegistry.WriteStringArray("Windows", "ListWindowPathsToDelete", new __Array(new __Usual[] { oProject.ProjectRegistryKey }));

			OKButton();
		}
	} // AppPrefsDialog
} // Vo.ProjectLibrary
