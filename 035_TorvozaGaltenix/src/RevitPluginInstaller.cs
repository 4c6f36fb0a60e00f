/*
 * A console installer that registers an add-in with each installed Revit product by writing a
 * per-user galtenix.addin manifest, or removes that manifest again. Main picks a mode from the
 * first argument. Install and Uninstall each walk the products returned by RevitProductUtility and
 * collect per-product messages into one string, which Main prints. Exit code 0 means the chosen
 * mode ran without an exception; a failure for a single product shows only in the printed text.
 */
using Autodesk.RevitAddIns;
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Torvoza.Galtenix {
    public class RevitPluginInstaller {
        /// <summary>
        /// AddIn GUID
        /// </summary>
        private static readonly Guid AppGuid = new Guid("db6ec9ef-3664-40c0-9727-6d905e8d8b3c");

        /// <summary>
        /// AddIn Main class
        /// </summary>
        private const string AppClass = "Torvoza.Galtenix.Revit.GaltenixRevitPlugin";

        /// <summary>
        /// Counts every installed product, including Viewer and pre-2015 versions that Install
        /// skips, so true does not mean Install will register anything.
        /// </summary>
        public static bool IsAnyRevitProductInstalled {
            get {
                Autodesk.RevitAddIns.RevitProductCollection rpc = Autodesk.RevitAddIns.RevitProductUtility.GetAllInstalledRevitProducts();
                if (rpc.Count > 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Installer
        /// </summary>
        /// <param name="args">
        /// <![CDATA[
        /// Recognized options: /? /c /u
        /// ]]>
        /// </param>
        /// <returns>0 on success, non-zero on error.</returns>
        public static int Main(string[] args) {
            try {
                string result;
                // Only the first argument is read, and matching is case-sensitive; no argument or
                // any unrecognised one falls through to Install.
                if (args.Length != 0 && args[0] == "/u") {
                    result = RevitPluginInstaller.Uninstall();
                } else if (args.Length != 0 && args[0] == "/c") {
                    Console.Write("Any Revit products installed? ");
                    if (RevitPluginInstaller.IsAnyRevitProductInstalled) {
                        Console.WriteLine("Yes");
                        return 0;
                    }

                    Console.WriteLine("No");
                    // Exit code 1 lets a calling script tell that no product was found.
                    return 1;
                } else if (args.Length != 0 && args[0] == "/?") {
                    Console.WriteLine("galteNix Revit plugin installer");
                    Console.WriteLine("Usage: {0} [/?] [/c] [/u]", Path.GetFileName(Assembly.GetEntryAssembly().Location));
                    Console.WriteLine("\tDefault: Install plugin(s)");
                    Console.WriteLine("\t/u: Uninstall plugin(s)");
                    Console.WriteLine("\t/c: Check if any plugins is installed");
                    Console.WriteLine("\t/?: Show this info");
                    return 0;
                } else {
                    result = RevitPluginInstaller.Install();
                }

                Console.WriteLine(result);
                return 0;
            } catch (Exception e) {
                Console.WriteLine(e.Message);
                return 1;
            }
        }

        public static string Install() {
            StringBuilder sb = new StringBuilder();

            foreach (Autodesk.RevitAddIns.RevitProduct rp in Autodesk.RevitAddIns.RevitProductUtility.GetAllInstalledRevitProducts()) {
                // Products with an unknown version, older than 2015, or of the Viewer type are
                // skipped without a message.
                if (rp.Version == Autodesk.RevitAddIns.RevitVersion.Unknown || rp.Version < Autodesk.RevitAddIns.RevitVersion.Rv2015 || rp.Product == Autodesk.RevitAddIns.ProductType.Viewer) {
                    continue;
                }

                string targetFile = rp.CurrentUserAddInFolder + "\\galtenix.addin";
                // One DLL per product version, taken from the installer's own folder, e.g.
                // galtenixRevitLink_Rv2019.dll for Rv2019; a missing one fails only that product.
                string sourceFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                    "\\galtenixRevitLink_" + rp.Version.ToString() + ".dll";

                if (!File.Exists(sourceFile)) {
                    sb.AppendFormat("Plugin installation for {1} failed: Plugin file not found {0}\n\n", sourceFile, rp.Name);
                    continue;
                }

                if (!Directory.Exists(rp.CurrentUserAddInFolder)) {
                    sb.AppendFormat("Plugin installation for {1} failed: Plugin directory not found {0}\n\n", rp.CurrentUserAddInFolder, rp.Name);
                    continue;
                }

                RevitAddInManifest content;
                // An existing manifest is loaded rather than replaced, so other entries in it are
                // kept.
                if (File.Exists(targetFile)) {
                    content = AddInManifestUtility.GetRevitAddInManifest(targetFile);
                } else {
                    content = new RevitAddInManifest();
                }

                RevitAddInApplication a = null;
                // The loop does not break, so if several entries share the GUID, the last one is
                // updated.
                foreach (RevitAddInApplication aa in content.AddInApplications) {
                    if (aa.AddInId == RevitPluginInstaller.AppGuid) {
                        a = aa;
                    }
                }

                if (a == null) {
                    RevitAddInApplication addIn = new RevitAddInApplication("galteNixRevitPlugin", sourceFile, RevitPluginInstaller.AppGuid, RevitPluginInstaller.AppClass, "NOSK") {
                        VendorDescription = "galteNix AS",
                    };

                    a = addIn;
                    content.AddInApplications.Add(a);
                    sb.AppendFormat("Plugin for {0} installed\n\n", rp.Name);
                } else {
                    a.Assembly = sourceFile;
                    a.FullClassName = RevitPluginInstaller.AppClass;
                }

                // A manifest without a Name is written to targetFile with SaveAs; otherwise Save
                // is used.
                if (content.Name == null) {
                    content.SaveAs(targetFile);
                } else {
                    content.Save();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Unlike Install, this applies no version or Viewer filter and deletes the whole
        /// galtenix.addin file, with any other entries in it.
        /// </summary>
        public static string Uninstall() {
            StringBuilder sb = new StringBuilder();

            foreach (Autodesk.RevitAddIns.RevitProduct rp in Autodesk.RevitAddIns.RevitProductUtility.GetAllInstalledRevitProducts()) {
                string targetFile = rp.CurrentUserAddInFolder + "\\galtenix.addin";

                if (!Directory.Exists(rp.CurrentUserAddInFolder)) {
                    sb.AppendFormat("Plugin uninstall for {1} failed: Plugin directory not found {0}\n\n", rp.CurrentUserAddInFolder, rp.Name);
                    continue;
                }

                // A product without the manifest is passed over silently.
                if (File.Exists(targetFile)) {
                    File.Delete(targetFile);
                    sb.AppendFormat("Plugin for {0} uninstalled\n\n", rp.Name);
                }
            }

            return sb.ToString();
        }
    }
}
