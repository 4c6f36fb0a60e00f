/*
 * Installs, checks and removes a plug-in for each detected installation of a desktop host
 * application, using that application's current-user registry key and a list of per-installation
 * records held in acInstances. Each record pairs a destination add-on folder with the source .apx
 * files found next to the running program, and those source files are hashed once and shared
 * through a static cache. Register and UnRegister each build a single chained cmd.exe command, run
 * it elevated, and report the outcome in message boxes. Installations that failed setup carry an
 * error object that Register may raise once per installation name.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Security.Cryptography;
  using System.Windows;
  using Infrastructure.Extensions;
  using Microsoft.Win32;
  using Torvoza.Galtenix.Language;

  public partial class Installer
  {
    #region Fields and Constants

    /// <summary>
    /// Registry value name under REGPATH that holds a string array with the names of installations
    /// whose setup errors have already been raised.
    /// </summary>
    private const string EXCEPTION_REPORTED_REG_KEY = "archicad-problem-reported";

    private const string REGPATH = @"HKEY_CURRENT_USER\Software\galteNix";

    public static readonly string[] SupportedVersions = { "16", "17" };

    private const string OriginalApx32FileName = "galteNixAddIn{0}_x86.apx";

    private const string OriginalApx64FileName = "galteNixAddIn{0}_x64.apx";

    private const string OriginalDllFileName = "galteNixArchiCADAddin.dll";

    private const string OriginalTlbFileName = "galteNixArchiCADAddin.tlb";

    private const string FramworkRegPath = @"Software\Microsoft\.NetFramework";
    
    public static readonly string[] SupportedProducts = { "ArchiCAD-64", "ArchiCAD" };

    public static readonly string[] PossibleAddOnFolderNames = { "Add-Ons", "Extensions" };

    private readonly System.Collections.Generic.List<ArchiCadInstanceInfo> acInstances;

    /// <summary>
    /// Hashes the installed add-on files. The result is compared with the source hashes made by
    /// SourceFileInfo, so both must come from the same algorithm.
    /// </summary>
    private readonly MD5 encryptionTool;

    #endregion

    /// <summary>
    /// Returns true when no host process is running. On Retry the method calls itself and checks
    /// again, so it loops until the process is gone or the user picks Cancel, which returns false.
    /// </summary>
    public static bool EnsureArchiCADNotRunning()
    {
      var processes = System.Diagnostics.Process.GetProcessesByName("ArchiCAD");
      if (processes.Length > 0)
      {
        var result =
          System.Windows.Forms.MessageBox.Show(
            Torvoza.Galtenix.Language.Language.GetLang("LANG_CLOSE_ARCHICAD_REQUEST"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARCHICAD_IS_RUNNING"),
            System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Exclamation);

        if (result == System.Windows.Forms.DialogResult.Retry && EnsureArchiCADNotRunning())
        {
          return true;
        }

        return false;
      }

      return true;
    }

    public static bool IsAnyArchiCadInstalled()
    {
      return (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\GRAPHISOFT") != null);
    }

    public static Installer GetInstance()
    {
      var grafisoftRegistrationKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\GRAPHISOFT");

      // Returns null both when the vendor key is missing and when it has no subkeys, so callers
      // must handle null.
      if (grafisoftRegistrationKey == null || grafisoftRegistrationKey.GetSubKeyNames().Length <= 0)
      {
        return null;
      }

      return new Installer(grafisoftRegistrationKey);
    }

    public static List<string> GetInstanceNames()
    {
      var graphisoftKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\GRAPHISOFT");
      if (graphisoftKey == null)
      {
        return new List<string>();
      }

      // Flattens the version subkey names under both product keys into one list. The same version
      // listed under both keys therefore appears twice, for example "17" under each gives ["17",
      // "17"].
      return graphisoftKey.GetSubKeyNames()
        .Where(p => p == "ArchiCAD" || p == "ArchiCAD-64")
        .SelectMany(p =>
          {
            var productKey = graphisoftKey.OpenSubKey(p);
            if (productKey == null)
            {
              return new string[0];
            }

            return productKey.GetSubKeyNames();
          })
        .ToList();
    }

    #region Public Methods

    public bool AllAddOnInstalledAndUpToDate()
    {
      // This is true for an empty instance list, because All holds on empty input.
      // AnyAddOnInstalled returns false in that case.
      return this.acInstances.All(instance => instance.IsAddOnInstalled && this.CheckAddOnIsUpToDate(instance));
    }

    public bool AnyAddOnInstalled()
    {
      return this.acInstances.Any(i => i.IsAddOnInstalled);
    }

    #region Register

    public bool Register()
    {
      // All add-ons for the same platform use the same dlls so it's enough to find the first 32 bit and the first 64 bit regasm files 
      string errorDescription = null;
      // The whole install runs as one "cmd /C" chain. The steps are joined by " && ", so each step
      // runs only if the one before it succeeded.
      string baseCommand = "/C ";
      // Starts empty so that the first step gets no leading " && ". It is set after the first
      // append and carries across platform groups, so steps from both groups end up in one chain.
      string delimiter = string.Empty;
      var successfulyRegistered = new List<string>();

      // frameworks with command groups
      foreach (var frameworkGroup in
        this.acInstances.Where(x => x.IsValid).GroupBy(i => i.Is64BitPlatform, i => i))
      {
        bool use64BitFramework = frameworkGroup.Key;
        
        string frameworkRegasmPath = GetFrameworkDirectory(use64BitFramework);
        // GetFrameworkDirectory returns "NULL" when it cannot read the registry, so this check
        // also fails and the whole group is skipped with an error.
        if (!File.Exists(System.IO.Path.Combine(frameworkRegasmPath, "regasm.exe")))
        {
          errorDescription = string.Format("{0} couldn't be found by the following path: {1}", "\"regasm\" tool", frameworkRegasmPath); 
          continue;
        }

        foreach (ArchiCadInstanceInfo archiCadVersionInfo in frameworkGroup)
        {
          if (archiCadVersionInfo.AddOnFiles.Count == 0)
          {
            errorDescription = string.Format("The source add-on file for {0} does not exist.", archiCadVersionInfo.FullName);
            continue;
          }

          FileInfo sourceDllFile = new FileInfo(archiCadVersionInfo.AddOnFiles[0].FilePath);
          string sourceLibraryFile = System.IO.Path.Combine(Environment.CurrentDirectory, OriginalDllFileName);
          string sourceTlbFile = System.IO.Path.Combine(Environment.CurrentDirectory, OriginalTlbFileName);
          
          if (!sourceDllFile.Exists && !File.Exists(sourceLibraryFile) && !File.Exists(sourceTlbFile))
          {
            errorDescription = "One of the following source libraries does not exist"
              .ConcatWith(string.Format(":\n\t{0}\n\t{1}\n\t{2}.", sourceDllFile.Name, OriginalDllFileName, OriginalTlbFileName));
            continue;
          }
          
          // For each installation the chain changes into the framework folder and registers the
          // local DLL with its type library. A typical step is ` cd "<fw>" && regasm.exe "<dll>"
          // /tlb:"<tlb>" /codebase`.
          baseCommand +=
            string.Format(@"{3} cd ""{0}"" && regasm.exe ""{1}"" /tlb:""{2}"" /codebase", frameworkRegasmPath, sourceLibraryFile, sourceTlbFile, delimiter);

          delimiter = " && ";
          
          foreach (var addOnFile in archiCadVersionInfo.AddOnFiles)
          {
            baseCommand += string.Format(@"{2}copy ""{0}"" ""{1}""", addOnFile.FilePath, System.IO.Path.Combine(archiCadVersionInfo.Path, addOnFile.FileName), delimiter);
            delimiter = " && ";
          }
        }

        // Every installation name in a group is added unless the group was skipped for a missing
        // regasm. These names make up the success list shown later.
        successfulyRegistered.AddRange(frameworkGroup.Select(info => info.FullName));
      }

      // Stops before starting any process when no group could be used and an error was recorded.
      if (successfulyRegistered.Count == 0 && !string.IsNullOrEmpty(errorDescription))
      {
        string message = Torvoza.Galtenix.Language.Language.GetLang("LANG_ARCHICAD_ADDON_INSTALLATION_FAILED").ConcatWith("\n");
        MessageBox.Show(message.ConcatWith(errorDescription), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
        return false;
      }

      var startInfo = new ProcessStartInfo
        {
          FileName = "cmd.exe",
          UseShellExecute = true,
          Verb = "runas",
          ErrorDialog = true,
          CreateNoWindow = true,
          WorkingDirectory = Environment.CurrentDirectory,
          WindowStyle = ProcessWindowStyle.Hidden,
          Arguments = baseCommand
        };

      bool success = true;
      try
      {
        var process = Process.Start(startInfo);
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
          errorDescription = "Exited with code {0}. Installation failed".FormatWith(process.ExitCode);
          success = false;
        }
      }
      catch (Win32Exception ex)
      {
        // 1223 is the Win32 "operation cancelled" code, raised when the user declines the
        // elevation prompt. It is reported as a cancelled install rather than a failure.
        if (ex.NativeErrorCode == 1223)
        {
          MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARCHICAD_ADDON_NOT_INSTALLED"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INSTALLATION_CANCELLED_HEADER"), MessageBoxButton.OK, MessageBoxImage.Information);
          return false;
        }

        errorDescription = ex.Message;
        success = false;
      }
      catch (Exception ex)
      {
        errorDescription = ex.ToString();
        success = false;
      }

      // This runs after the command whatever its result. Only installations that failed setup and
      // whose error is marked reportable are considered.
      var instancesToReport = this.acInstances.Where(x => !x.IsValid && x.Exception.ToBeReported).ToList();
      if (instancesToReport.Any())
      {
        // Returns an empty array when the registry value is absent, so a first run treats every
        // reportable installation as not yet reported.
        string[] reportedVersions = (string[])Registry.GetValue(REGPATH, EXCEPTION_REPORTED_REG_KEY, new string[0]) ?? new string[0];
        var notReportedInstances = instancesToReport.Where(x => !reportedVersions.Contains(x.FullName)).ToList();
        if (notReportedInstances.Any())
        {
          // Records the new names before throwing. A later call then skips them and the same error
          // is not raised twice. The exception aborts the method before any result message is
          // shown.
          Registry.SetValue(REGPATH, EXCEPTION_REPORTED_REG_KEY, notReportedInstances.Select(x => x.FullName).ToArray());
          throw new ApplicationException(
            notReportedInstances
              .Select(x => string.Format("{0}: {1}", x.FullName, x.Exception.Description))
              .Aggregate((sum, next) => sum + "\n\n" + next));
        }
      }

      if (success)
      {
        delimiter = string.Empty;
        // Builds the bullet list with the delimiter placed in front of each item. Names A and B
        // give " - A" and then ",\n - B", and the final "." makes " - A,\n - B.".
        string registeredNames = successfulyRegistered.Aggregate(
          string.Empty,
          (res, name) =>
            {
              string item = string.Format("{1} - {0}", name, delimiter);
              delimiter = ",\n";
              return res.ConcatWith(item);
            }).ConcatWith(".");
        string message = Torvoza.Galtenix.Language.Language.GetLang("LANG_ACHICAD_ADDON_INSTALLED_MESSAGE").ConcatWith("\n");
        MessageBox.Show(message.ConcatWith(registeredNames), "galteNix ArchiCAD Add-On", MessageBoxButton.OK, MessageBoxImage.Information);
      }
      else
      {
        string message = Torvoza.Galtenix.Language.Language.GetLang("LANG_ARCHICAD_ADDON_INSTALLATION_FAILED").ConcatWith("\n");
        MessageBox.Show(message.ConcatWith(errorDescription), Torvoza.Galtenix.Language.Language.GetLang("LANG_ADDON_INSTALLATION_ERROR_HEADER"), MessageBoxButton.OK, MessageBoxImage.Error);
      }

      return success;
    }

    #endregion

    public bool UnRegister()
    {
      var validInstances = this.acInstances.Where(x => x.IsValid).ToList();
      // Returns true when there is nothing to remove, without starting a process or showing a
      // message.
      if (!validInstances.Any())
      {
        return true;
      }

      // Produces one forced delete per installed file, for example "/C DEL /F "<dir>\a.apx" && DEL
      // /F "<dir2>\b.apx"". Because the chain uses &&, it stops at the first failed delete.
      string command = "/C " + string.Join(" && ", validInstances
        .SelectMany(inst => inst.AddOnFiles.Select(f => System.IO.Path.Combine(inst.Path, f.FileName)))
        .Select(path => string.Format("DEL /F \"{0}\"", path)));

      var startInfo = new ProcessStartInfo
        {
          FileName = "cmd.exe",
          UseShellExecute = true,
          Verb = "runas",
          ErrorDialog = true,
          CreateNoWindow = true,
          WorkingDirectory = Environment.CurrentDirectory,
          WindowStyle = ProcessWindowStyle.Hidden,
          Arguments = command
        };

      bool success = true;
      string errorDescription = string.Empty;
      try
      {
        var process = Process.Start(startInfo);
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
          errorDescription = string.Format("Unable to uninstall the Add-On. Exited with code {0}.", process.ExitCode);
          success = false;
        }
      }
      catch (Win32Exception ex)
      {
        // A declined elevation prompt (1223) is shown as a permission error here, while Register
        // treats the same code as a cancellation.
        if (ex.NativeErrorCode == 1223)
        {
          MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_PERMISSION_EXCEPTION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
          return false;
        }

        errorDescription = ex.Message;
        success = false;
      }
      catch (Exception ex)
      {
        errorDescription = ex.ToString();
        success = false;
      }

      if (success)
      {
        string delimiter = string.Empty;
        string removedNames = validInstances.Aggregate(
          string.Empty,
          (res, instance) =>
            {
              string item = string.Format("{1} - {0}", instance.FullName, delimiter);
              delimiter = ",\n";
              return res.ConcatWith(item);
            }).ConcatWith(".");
        string message = Torvoza.Galtenix.Language.Language.GetLang("LANG_ACHICAD_ADDON_UNINSTALLED_MESSAGE").ConcatWith("\n");
        MessageBox.Show(message.ConcatWith(removedNames), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNINSTALLATION_COMPLETED"), MessageBoxButton.OK, MessageBoxImage.Information);
      }
      else
      {
        MessageBox.Show(errorDescription, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
      }

      return success;
    }

    #endregion

    /// <summary>
    /// Finds the folder holding regasm.exe for the requested bitness, using the CLR version the
    /// current process runs on. Returns the string "NULL" if the framework key or InstallRoot
    /// cannot be used.
    /// </summary>
    private static string GetFrameworkDirectory(bool force64Bit)
    {
      var frameworkKey = Registry.LocalMachine.OpenSubKey(FramworkRegPath, false);
      if (frameworkKey == null)
      {
        return "NULL";
      }

      // GetDirectoryName drops the trailing separator, so "...\Framework\" becomes
      // "...\Framework". This lets the "64" suffix be added or removed below.
      string installRoot = System.IO.Path.GetDirectoryName(frameworkKey.GetValue("InstallRoot").ToString());
      if (installRoot == null)
      {
        return "NULL";
      }

      // Built from the running runtime, so a process on CLR 4.0.30319 gives "v4.0.30319\".
      string versionFolder = string.Format("v{0}.{1}.{2}\\", Environment.Version.Major, Environment.Version.Minor, Environment.Version.Build);
      // A 32-bit process on a 64-bit OS asking for 64-bit turns "...\Framework" into
      // "...\Framework64". A 64-bit process asking for 32-bit strips the trailing "64".
      if (force64Bit && Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
      {
        installRoot += "64";
      }
      else if (!force64Bit && Environment.Is64BitProcess && installRoot.EndsWith("64", StringComparison.Ordinal))
      {
        installRoot = installRoot.Substring(0, installRoot.Length - 2);
      }

      return System.IO.Path.Combine(installRoot, versionFolder);
    }

    private bool CheckAddOnIsUpToDate(ArchiCadInstanceInfo instanceInfo)
    {
      // This check comes before hashing, so the installed file is known to exist when ReadAllBytes
      // reads it.
      if (!instanceInfo.IsAddOnInstalled)
      {
        return false;
      }

      if (!instanceInfo.IsValid)
      {
        return false;
      }

      foreach (var addOnFile in instanceInfo.AddOnFiles)
      {
        byte[] installedHash = this.encryptionTool.ComputeHash(File.ReadAllBytes(System.IO.Path.Combine(instanceInfo.Path, addOnFile.FileName)));
        // Compares the installed copy's hash with the source hash byte by byte, over the length of
        // the source hash. The first differing byte marks the add-on as out of date.
        for (int index = 0; index < addOnFile.HashCode.Length; index++)
        {
          if (installedHash[index] != addOnFile.HashCode[index])
          {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Describes one installation: where its add-ons go, its bitness and version, which source .apx
    /// files belong to it, and any setup error that makes it invalid.
    /// </summary>
    public class ArchiCadInstanceInfo
    {
      public ArchiCadInstanceInfo(string fullName, string addOnFolderPath, bool is64BitPlatform, string version, HashAlgorithm encryptionTool)
      {
        this.Path = addOnFolderPath;
        this.FullName = fullName;
        this.Is64BitPlatform = is64BitPlatform;
        this.Version = version;
        // Version "17" on 64-bit gives "galteNixAddIn17_x64.apx".
        string addOnFileName = string.Format(this.Is64BitPlatform ? OriginalApx64FileName : OriginalApx32FileName, version);
        // IgnoreNulls drops the entry when the source .apx is not in the source folder, leaving
        // AddOnFiles empty; Register skips such an instance.
        this.AddOnFiles = new List<SourceFileInfo> { SourceFileInfo.GetInstance(encryptionTool, addOnFileName) }.IgnoreNulls().ToList();
      }

      public List<SourceFileInfo> AddOnFiles { get; private set; }

      public string Path { get; private set; }

      public string Version { get; private set; }

      public string FullName { get; private set; }

      public bool Is64BitPlatform { get; private set; }

      /// <summary>
      /// An installation counts as valid exactly when no setup error object has been assigned to
      /// it.
      /// </summary>
      public bool IsValid
      {
        get
        {
          return this.Exception == null;
        }
      }

      public AddOnRegistrationException Exception { get; set; }

      public bool IsAddOnInstalled
      {
        get
        {
          // This is true for a valid installation whose file list is empty, because All holds on
          // empty input.
          return this.IsValid && this.AddOnFiles.All(f => File.Exists(System.IO.Path.Combine(this.Path, f.FileName)));
        }
      }
    }

    /// <summary>
    /// Caches the source add-on files by file name. Installations that share a file name share one
    /// entry and one hash.
    /// </summary>
    public class SourceFileInfo
    {
      /// <summary>
      /// Captured once, when the type is first used. A later change of the current directory does
      /// not affect where source files are looked up.
      /// </summary>
      public static readonly string SourceFolder = Directory.GetCurrentDirectory();

      public static readonly List<SourceFileInfo> AddOnFiles = new List<SourceFileInfo>();

      public string FileName { get; private set; }

      public string FilePath { get; private set; }

      public byte[] HashCode { get; private set; }

      public static SourceFileInfo GetInstance(HashAlgorithm encryptionTool, string fileName)
      {
        // A cached entry is returned without hashing the file again, so edits to the source file
        // during the process are not noticed. A missing file is not cached, so a later call checks
        // the disk again.
        var sourceFile = AddOnFiles.FirstOrDefault(f => f.FileName == fileName);
        if (sourceFile == null)
        {
          string filePath = System.IO.Path.Combine(SourceFolder, fileName);
          if (File.Exists(filePath))
          {
            sourceFile = new SourceFileInfo
              {
                FileName = fileName,
                FilePath = filePath,
                HashCode = encryptionTool.ComputeHash(File.ReadAllBytes(filePath))
              };
            AddOnFiles.Add(sourceFile);
          }
        }

        return sourceFile;
      }
    }

    /// <summary>
    /// Describes a per-installation setup problem. It is a plain object rather than a
    /// System.Exception. ToBeReported decides whether Register raises it in an
    /// ApplicationException.
    /// </summary>
    public abstract class AddOnRegistrationException
    {
      public abstract bool ToBeReported { get; }

      public abstract string Description { get; }
    }

    private class AddOnFolderNotFound : AddOnRegistrationException
    {
      private readonly string homeFolder;

      public AddOnFolderNotFound(string homeFolder)
      {
        this.homeFolder = homeFolder;
      }

      /// <summary>
      /// Missing add-on folders are always flagged for reporting.
      /// </summary>
      public override bool ToBeReported
      {
        get
        {
          return true;
        }
      }

      public override string Description
      {
        get
        {
          return string.Format("The \"Add-On\" folder was not found in the ArchiCAD home directory (\"{0}\").", this.homeFolder);
        }
      }
    }
  }
}
