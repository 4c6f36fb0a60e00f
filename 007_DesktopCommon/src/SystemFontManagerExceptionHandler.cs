/*
 * Recognizes start-up failures caused by the Windows font manager and shows the user an
 * explanation. CheckExceptions collects the given exceptions together with those it gathers from
 * them. It flags a SystemFontsManager type-initializer failure on Windows 7, or a
 * FontFamilyCollection format error, and shows one message however many exceptions match.
 */
using System;
using System.Linq;
using Frontend.WPF.Services;
using Infrastructure.Extensions;

namespace Desktop.Common
{
    public class SystemFontManagerExceptionHandler
    {
        private readonly IMessageBoxService messageBoxService;

        public SystemFontManagerExceptionHandler(IMessageBoxService messageBoxService)
        {
            this.messageBoxService = messageBoxService;
        }

        public void CheckExceptions(Exception originalException, Exception innerException)
        {
            var isSystemFontManagerException = false;

            // Nulls are dropped, so either argument may be null.
            var exceptions = new[]{originalException, innerException}
                .IgnoreNulls()
                .AsList()
                .GetAllExceptionsRecursive();

            foreach (var exception in exceptions)
            {
                // This case counts only on Windows 7; the same failure on other versions gets no
                // explanation.
                if (exception is TypeInitializationException typeInitializationException
                    && !string.IsNullOrEmpty(typeInitializationException.TypeName)
                    && typeInitializationException.TypeName.Contains("SystemFontsManager")
                    && IsWindows7())
                {
                    isSystemFontManagerException = true;
                }

                if (exception is System.IO.FileFormatException fileFormatException
                    && !string.IsNullOrEmpty(fileFormatException.Message)
                    && fileFormatException.Message.Contains("FontFamilyCollection "))
                {
                    isSystemFontManagerException = true;
                }
            }

            if (isSystemFontManagerException)
            {
                ShowExplanation();
            }
        }

        private static bool IsWindows7()
        {
            // Windows 7 reports as NT version 6.1, e.g. 6.1.7601; 6.0 and 6.2 do not match.
            return Environment.OSVersion.Platform == PlatformID.Win32NT
                   && Environment.OSVersion.Version.Major == 6
                   && Environment.OSVersion.Version.Minor == 1;
        }

        private void ShowExplanation()
        {
            const string errorMsg =
                "galteNix is unable to start because of a bug in Windows. Please run Windows Update to fix the problem, or if that doesn't work, contact galteNix support";
            messageBoxService.Error(errorMsg);
        }
    }
}
