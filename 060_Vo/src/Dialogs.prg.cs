/*
 * Backs an application-preferences dialog whose actions clear local data or request that stored
 * user data be removed. The deletion actions build local-model connection parameters from oProject
 * and pass their paths to DeleteFiles, which checks that the folder exists, shows its size in a
 * confirmation prompt, disconnects the project's existing connection when the project has an EDM,
 * and deletes recursively. The registry actions only write flags and lists under the application's
 * key, then finish through OKButton, which shows an exit-and-restart notice before the base
 * dialog's OK handling. The window-placement action reads the array stored through
 * CurrentOpenProjectsRegistryPaths.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.IO;
using Vulcan;
using Vulcan.VO;
using Library;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]

public class AppPrefsDialog : DynamicGUIDialog
	{
		/// <summary>
		/// Stored as a usual; the window-placement action casts it back to an array before reading
		/// it.
		/// </summary>
		protected Vulcan.__Usual aCurrentOpenProjectsRegistryPaths;
		protected Torvoza.Galtenix.Classes.Project oProject;
		virtual public Vulcan.__Array CurrentOpenProjectsRegistryPaths { set { aCurrentOpenProjectsRegistryPaths = (Vulcan.__Usual) value ; }}
		virtual public void DeleteFiles( string cPath )
		{
			
			// A missing folder returns silently with no prompt, so callers can pass paths that may
			// not exist.
			if( (Directory.Exists(cPath) ? 0 : 1) != 0 )
			{
				return;
			}
			double nBytes;
			
			
			nBytes = Torvoza.Galtenix.Utils.GetDirectorySize(cPath);
			
			
			string cPrompt;
			
			
			cPrompt = String.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTAINS_FILES"), cPath, Torvoza.Galtenix.Utils.FormatByteSize(nBytes));
			
			
			if( Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), cPrompt, this) )
			{
				
				// When the project has an EDM, its existing connection is disconnected before the
				// recursive delete.
				if( oProject.EDM != null )
				{
					Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject).Disconnect();
				}
				try
				{
					// Any exception is shown in an error box rather than propagated to the caller.
					Directory.Delete(cPath, true);
				}
				catch( Exception e )
				{
					Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.ToString(), this);
				}
			}
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})] 
		virtual public void DeleteProjectLocalIfcFiles( params Vulcan.__Usual[] a )
		{
			
			Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters oConParameters = null;
			
			oConParameters = new Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters(oProject);
			this.DeleteFiles(oConParameters.DbPath);
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})] 
		virtual public unsafe void MarkDeleteUserSettingsFromRegistry( params Vulcan.__Usual[] a )
		{
			
			FabRegistry oFabRegistry = null;
			
			oFabRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
			// Only a flag of 1 is written here; this method deletes no settings itself.
			oFabRegistry.WriteInt("", "DeleteUserSettingsFromRegistry", 1);
			// Closing through OKButton shows the restart notice first.
			this.OKButton();
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})] 
		override public Vulcan.__Usual OKButton( params Vulcan.__Usual[] a )
		{
			
			Vulcan.__Usual[] aSettings = null;
			
			// The first element is NIL; the other two are the localized exit and restart texts
			// that InfoBox displays.
			aSettings = new Vulcan.__Usual[3] { new Vulcan.__Usual((object)null), (Vulcan.__Usual) Torvoza.Galtenix.Language.Language.GetLang("LANG_EXIT_GALTENIX"), (Vulcan.__Usual) Torvoza.Galtenix.Language.Language.GetLang("LANG_RESTART_GALTENIX_FOR_NEW_SETTINGS")};
			new InfoBox(aSettings).Show();
			return base.OKButton();
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})] 
		virtual public unsafe void MarkDeleteUserWindowPlacementFromRegistry( params Vulcan.__Usual[] a )
		{
			
			FabRegistry oFabRegistry = null;
			
			oFabRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
			oFabRegistry.WriteInt("Windows", "DeleteUserWindowPlacementFromRegistry", 1);
			
			__Array aPaths = null;
			
			aPaths = new __Array(new Vulcan.__Usual[0] { });
			
			uint i;
			
			// ALen counts from 1 while __GetElement is zero-based, hence i - 1; two open project
			// paths give i = 1 and 2, which read elements 0 and 1.
			for( i = 1u ; i <= VulcanRTFuncs.Functions.ALen((__Array)this.aCurrentOpenProjectsRegistryPaths) ; i++ )
			{
				VulcanRTFuncs.Functions.AAdd(aPaths, ((__Array)this.aCurrentOpenProjectsRegistryPaths).__GetElement((int)i - 1) + (Vulcan.__Usual)"\\listwindows");
			}
			
			// The path list is written only when at least one open project path exists; the flag
			// above is written either way.
			if( !VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aPaths) )
			{
				oFabRegistry.WriteStringArray("Windows", "ListWindowPathsToDelete", aPaths);
			}
			this.OKButton();
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {})] 
		virtual public void DeleteAllLocalIfcFiles( params Vulcan.__Usual[] a )
		{
			
			Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters oConParameters = null;
			
			oConParameters = new Torvoza.Galtenix.ProjectLibrary.EDMLocalModelConnectionParameters(oProject);
			// Each of the two folders goes through its own existence check and confirmation
			// prompt, so the user can keep one and delete the other.
			this.DeleteFiles(oConParameters.BaseFilePath);
			this.DeleteFiles(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "EDM_Evrevel"));
		}
	}
