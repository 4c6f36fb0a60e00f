/*
 * Names the assembly files, including the application exe, that startup discovery is told to
 * include.
 */
using System.Linq;

namespace Galtenix.Client.Warmup
{
    public static class DesktopClientConfiguration
    {
        /// <summary>
        /// Each read builds a new array, so a caller that changes its copy does not affect later
        /// reads. Frontend.WPF.dll appears twice in the list.
        /// </summary>
        public static string[] NamesOfAssembliesToReflect
        {
            get
            {
                var allAssemblyNames = new[] 
                { 
                    "SYVARO.dll",
                    "CsLibrary.dll",
                    // Root modules
                    "Domain.dll",
                    "Domain.Services.dll",
                    "Infrastructure.dll",
                    "Integration.IFC.dll",
                    "Integration.Concepts.dll",
                    "Integration.Office.dll",
                    "Frontend.Infrastructure.dll",
                    "Frontend.Controls.WPF.dll",
                    "Frontend.WPF.dll",
                    // Packages
                    "Desktop.Common.dll",
                    "Desktop.Rooms.dll",
                    "Desktop.Articles.dll",
                    "Desktop.Documents.dll",
                    "Desktop.Reports.dll",
                    "Desktop.Systems.dll",
                    "Desktop.IFC.dll",
                    // Applications
                    "galteNix.exe",
                    "Frontend.WPF.dll",
                    "Frontend.Resources.WPF.dll"  
                };

                return allAssemblyNames.ToList().AsReadOnly().ToArray();
            }
        }
    }
}
