/*
 * Supplies the fixed list of assembly file names that are scanned by reflection, so that the
 * wizards and dynGui dialogs inside them can be registered for automatic discovery.
 */
namespace Torvoza.Galtenix.Classes
{
    public static class DesktopClientConfiguration
    {
        /// <summary>
        /// The list of dlls to reflect over to register wizards and dynGui dialogs for automatic discovery, if loaded
        /// </summary>
        public static string[] NamesOfAssembliesToReflect
        {
            get
            {
                // A new array is built on every read, so a caller that sorts or edits the result
                // never changes what later callers receive. The entries are bare file names with
                // extensions, covering both .dll libraries and the .exe.
                return new[]
                       {
                           "SYVARO.dll", 
                           "CsLibrary.dll", 
                           "Domain.dll", 
                           "Domain.Services.dll",
                           "Infrastructure.dll", 
                           "Integration.IFC.dll", 
                           "Integration.Concepts.dll",
                           "Frontend.Controls.WPF.dll", 
                           "Frontend.WPF.dll", 
                           "Desktop.Common.dll", 
                           "Desktop.Rooms.dll",
                           "Desktop.Articles.dll", 
                           "Desktop.Documents.dll", 
                           "Desktop.Systems.dll",
                           "Desktop.IFC.dll",
                           "galteNix.exe", 
                           "Frontend.WPF.dll", 
                           "Frontend.Resources.WPF.dll", 
                       };
            }
        }
    }
}
