/*
 * Opens, creates, closes and saves IFC models through IfcObjectStore, and keeps a viewer model
 * file in step with each opened or saved file. Convert hashes the IFC file and reuses a cached
 * conversion under the temp folder when its stored checksum matches; otherwise it deletes the
 * cache and converts again in the background. Progress goes out as ViewerModelFileGeneration
 * messages on the global messenger: Generating when work starts, Updated with the .omx path on
 * success, and Idle when there is nothing to show or generation stopped.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Desktop.Common.Dialogs;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Utils;
using Infrastructure;
using Integration.Ifc;
using Ifc.IfcEngine;
using Evrevel.Enterprise.Manager;
using Messenger = Frontend.Infrastructure.Notification.Messenger;
using Source = Evrevel.Enterprise.Manager.Source;
using Target = Evrevel.Enterprise.Manager.Target;

namespace Galtenix.Client.Bim
{
	using ViewerModelFileGenerationStatus = Integration.Ifc.ViewerModelFileGenerationStatus;

	public class IfcFileOperations : IIfcFileOperations
	{
		private const string DeveloperKey = "DEVELOPER_KEY_PLACEHOLDER";
		private const string ChecksumFileName = "checksum.hash";
		private static readonly Assembly EntryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
		private readonly ISaveFileDialogService saveFileDialogService;
		private readonly IAsyncHelper asyncHelper;
		private readonly Domain.IUser user;

		public IfcFileOperations(ISaveFileDialogService saveFileDialogService, IAsyncHelper asyncHelper, Domain.IUser user)
		{
			this.saveFileDialogService = saveFileDialogService;
			this.asyncHelper = asyncHelper;
			this.user = user;
		}

		public IfcFileOpenResult OpenFile(string filePath)
		{
			// A missing file is thrown rather than returned, unlike the failures below, and
			// UsingIfcExceptionHandler shows this exception type as an error.
			if (!File.Exists(filePath))
				throw new OpenIfcFileFailedException("File not found: '" + filePath + "'");

			var expressionFilePath = Path.Combine(
				Path.GetDirectoryName(EntryAssembly.Location),
				"Bim",
				"IFC2X3_Final.exp");

			try
			{
				var ifcObjectStore = IfcObjectStore.Open(filePath, expressionFilePath, GetWriteContext());
				// Runs only after the store has opened, and exceptions other than the three types
				// caught below escape OpenFile.
				Convert(filePath);
				return new IfcFileOpenResult(ifcObjectStore);
			}
			catch (FileNotFoundException ex)
			{
				return new IfcFileOpenResult($"Failed to open IFC-file '{filePath}' using expression file '{expressionFilePath}': {ex.Message}");
			}
			catch (IfcEngineException ex)
			{
				return new IfcFileOpenResult($"Failed to open IFC-file '{filePath}' using expression file '{expressionFilePath}': {ex.Message}");
			}
			catch (DllNotFoundException ex) when (ex.Message.Contains("IFCEngine.dll"))
			{
				return new IfcFileOpenResult(Languages.Language.GetLang("LANG_IFC_VCREDIST_MISSING"));
			}
		}

		public IfcFileOpenResult New()
		{
			var expressionFilePath = Path.Combine(
				Path.GetDirectoryName(EntryAssembly.Location),
				"Bim",
				"IFC2X3_Final.exp");

			try
			{
				var model = IfcObjectStore.NewModel(expressionFilePath, GetWriteContext());
				// A new model has no file on disk, so no viewer file is generated and the viewer
				// is set to Idle.
				Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Idle));
				return new IfcFileOpenResult(model);
			}
			catch (FileNotFoundException ex)
			{
				return new IfcFileOpenResult($"Failed to create new IFC model using expression file '{expressionFilePath}': {ex.Message}");
			}
			catch (IfcEngineException ex)
			{
				return new IfcFileOpenResult($"Failed to create new IFC model using expression file '{expressionFilePath}': {ex.Message}");
			}
		}

		public void Close(Ifc.Base.IIfcObjectStore store)
		{
			store?.Close();
			// Idle is published even when store is null.
			Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Idle));
		}

		public bool SaveFile(Ifc.Base.IIfcObjectStore store, string filePath)
		{
			((IfcObjectStore)store).SaveAs(filePath);
			Convert(filePath);
			// Returns true whenever SaveAs and Convert do not throw, although the conversion
			// itself finishes later in the background.
			return true;
		}

		public bool SaveFileConfirm(Ifc.Base.IIfcObjectStore store, string initialDirectory, string initialFileName)
		{
			var filterString = "IFC STEP P21|*.ifc|IFC XML|*.xml; *.ifcxml";

			var saveFileDialogResult = saveFileDialogService.ShowSaveFileDialog(new SaveFileDialogArgs
			{
				Filter = filterString,
				DefaultExt = "*.ifc",
				AddExtension = true,
				FilterIndex = 1,
				Title = Languages.Language.GetLang("LANG_SAVE"),
				InitialDirectory = initialDirectory,
				FileName = initialFileName
			});

			// Result is compared with true, so a cancelled dialog returns false without saving.
			return saveFileDialogResult.Result == true && SaveFile(store, saveFileDialogResult.FileName);
		}

		private static bool GenerateViewerFile(string path, string targetName, string targetDirectory, string checksum)
		{
			var manager = new EnterpriseManager();
			manager.SetDeveloperKey("Example Licensee", DeveloperKey);
			var source = manager.NewSource(path);

			source.UseEvrevelTextures = false;
			source.TexturesURL = string.Empty;
			var target = manager.NewTarget(targetName, targetDirectory);

			try
			{
				// A failed conversion returns before SaveChecksum, so no checksum is written and
				// the next Convert converts again.
				if (manager.Convert(source, target) != Result.EVREVEL_RESULT_OK)
					return false;
			}
			catch (IOException)
			{
				Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Idle));
				return false;
			}

			SaveChecksum(targetDirectory, checksum);

			return true;
		}

		private static string GetCheckSumPath(string targetDirectory)
		{
			return Path.Combine(targetDirectory, ChecksumFileName);
		}

		private static void SaveChecksum(string targetDirectory, string checksum)
		{
			var hashPath = GetCheckSumPath(targetDirectory);
			try
			{
				if (File.Exists(hashPath))
					File.Delete(hashPath);
				// An IOException is swallowed, and with no checksum file the cache will not match
				// next time, so it is rebuilt.
				File.WriteAllText(hashPath, checksum);
			}
			catch (IOException)
			{
			}
		}

		private WriteContext GetWriteContext()
		{
			// Header data written into IFC files: the application name and version plus the
			// current user's names, with the organization left empty.
			return new WriteContext
			{
				IfcApplicationName = "galteNix",
				IfcApplicationVersion = GaltenixInfo.GetInformationalVersion(),
				IfcPersonFamilyName = user.LastName,
				IfcPersonGivenName = user.FirstName,
				IfcOrganizationDescription = string.Empty,
				IfcOrganizationName = string.Empty
			};
		}

		private void Convert(string path)
		{
			var filename = Path.GetFileName(path);
			if (filename == null)
				return;

			// For example, "house.ifc" maps to %TEMP%\galtenix_evrevel\house.ifc\galtenix.omx.
			var targetDirectory = Path.Combine(Path.GetTempPath(), Path.Combine("galtenix_evrevel", filename));
			// The cache directory is keyed by file name alone, so files with the same name in
			// different folders share it, and the content checksum decides whether the cached .omx
			// still fits.
			var checkSum = GetCheckSum(path);

			var targetName = "galtenix";
			var omxPath = Path.Combine(targetDirectory, targetName) + ".omx";
			if (Directory.Exists(targetDirectory))
			{
				// On a checksum match the cached galtenix.omx is announced and nothing is
				// regenerated. If publishing throws UnauthorizedAccessException, an Error is sent
				// and the code falls through to regenerate.
				if (CheckCheckSum(targetDirectory, checkSum))
					try
					{
						Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Updated, omxPath));
						return;
					}
					catch (UnauthorizedAccessException ex)
					{
						Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Error, ex.Message));
					}

				Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Generating));
				// Lets the UI process pending messages so the Generating status can appear before
				// the blocking delete.
				WpfUtil.DoEvents();

				try
				{
					Directory.Delete(targetDirectory, true);
				}
				catch (IOException)
				{
					// If the old cache cannot be deleted, generation is abandoned and the viewer
					// is set to Idle.
					Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Idle));
					return;
				}
			}
			else
			{
				Messenger.GlobalMessenger.Publish(ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Generating));
				WpfUtil.DoEvents();
			}

			var result = false;
			// Conversion runs through asyncHelper, so Convert returns before it ends. The work
			// delegate writes result and the completion delegate reads it, then publishes Updated
			// or Idle.
			asyncHelper.Async(null, () =>
			{
				result = GenerateViewerFile(path, targetName, targetDirectory, checkSum);
			}, () =>
			{
				Messenger.GlobalMessenger.Publish(result ? ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Updated, omxPath) : ViewerModelFileGeneration.Create(ViewerModelFileGenerationStatus.Idle));
			});
		}

		private bool CheckCheckSum(string targetDirectory, string checkSum)
		{
			var hashPath = GetCheckSumPath(targetDirectory);

			try
			{
				if (File.Exists(hashPath) && File.ReadAllText(hashPath) == checkSum)
					return true;
			}
			catch (Exception)
			{
				// Any read failure counts as a mismatch and forces regeneration.
				return false;
			}

			return false;
		}

		private string GetCheckSum(string filename)
		{
			using (var sha512 = SHA512.Create())
			using (var stream = File.OpenRead(filename))
				return BitConverter.ToString(sha512.ComputeHash(stream)).Replace("-", string.Empty).ToUpperInvariant();
		}
	}
}
