/*
 * Drives an external RevitPluginInstaller.exe, found by name, passing /c to check, /i to install
 * and /u to uninstall. Run starts the process hidden, reads its trimmed standard output and treats
 * exit code 0 as success. IsRevitInstalled answers false when the executable cannot be found or
 * started. Install and Uninstall show the installer's output in an information box on success and
 * an error box when the run throws. The two commands share this service and call it from
 * CanExecute and Execute.
 */
using System;
using System.Diagnostics;
using System.IO;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
    
namespace Galtenix.Client
{
    class RevitPluginService
    {
        readonly IMessageBoxService messageBoxService;

        public RevitPluginService(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
        }

        public bool IsRevitInstalled()
        {
            try
            {
                // On a 32-bit system the installer is never started, and the answer is false.
                if (!Environment.Is64BitOperatingSystem)
                    return false;
                    
                string output;
                // The output of the /c run is discarded; only a zero exit code counts as
                // installed.
                return Run("c", out output);
            }
            catch (Exception e) when (e is FileNotFoundException || e is System.ComponentModel.Win32Exception)
            {
                // ReSharper disable once LocalizableElement
                Trace.WriteLine("Revit Deregistration: FAILED. RevitPluginInstaller.dll does not exist");
                // A missing file or a Win32 start failure is traced and answered as not installed;
                // any other exception passes to the caller.
                return false;
            }
        }

        public void Install()
        {
            try
            {
                DoInstall();
            }
            catch (FileNotFoundException)
            {
                // ReSharper disable once LocalizableElement
                Trace.WriteLine("Revit Registration: FAILED. RevitPluginInstaller.dll does not exist");
            }
        }

        public void Uninstall()
        {
            try
            {
                DoUninstall();
            }
            catch (FileNotFoundException)
            {
                // ReSharper disable once LocalizableElement
                Trace.WriteLine("Revit Deregistration: FAILED. RevitPluginInstaller.dll does not exist");
            }
        }

        private static bool Run(string mode, out string message)
        {
            // Process.Start can return null; message then stays empty and the result is false.
            using (var process = Process.Start(BuildCommand(mode)))
            {
                message = string.Empty;

                if (process == null)
                    return false;

                // Standard output is read to the end before WaitForExit, so the wait cannot hang
                // on a child blocked by a full output pipe.
                message = process.StandardOutput.ReadToEnd();

                process.WaitForExit();
                message = message.Trim();
                // Output "  done" followed by a newline, with exit code 0, yields message "done"
                // and true.
                return process.ExitCode == 0;
            }
        }

        private static ProcessStartInfo BuildCommand(string arguments)
        {
            // Output redirection requires UseShellExecute to be false; CreateNoWindow and Hidden
            // keep the console out of sight.
            return new ProcessStartInfo
            {
                FileName = "RevitPluginInstaller.exe",
                UseShellExecute = false,
                ErrorDialog = true,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
                Arguments = $"/{arguments}"
            };
        }

        private void DoInstall()
        {
            try
            {
                // Success with empty output shows nothing, and a non-zero exit code is silent too.
                if (Run("i", out string message))
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        string msg = Languages.Language.GetLang("LANG_REVIT_ADDON_INSTALLED_MESSAGE") + Environment.NewLine + message;
                        messageBoxService.Show(msg, Languages.Language.GetLang("LANG_INSTALLATION_COMPLETED"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }                    
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when one exists, so a wrapped cause
                // is shown rather than the wrapper's text.
                string errorMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
                messageBoxService.Error($"Revit registration failed:\n{errorMessage}");
            }
        }

        private void DoUninstall()
        {
            try
            {
                // Same flow as DoInstall, using mode u and the uninstall texts.
                if (Run("u", out string message))
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        string msg = Languages.Language.GetLang("LANG_REVIT_ADDON_UNINSTALLED_MESSAGE") + Environment.NewLine + message;
                        messageBoxService.Show(msg, Languages.Language.GetLang("LANG_UNINSTALLATION_COMPLETED"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                } 
            }
            catch (Exception e)
            {                     
                string errorMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
                messageBoxService.Error($"Revit unregistration failed:\n{errorMessage}");
            }
        }

    }
}
