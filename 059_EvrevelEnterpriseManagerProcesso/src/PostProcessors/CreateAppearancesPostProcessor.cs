/*
 * Builds the appearance output for a project by running an external tool twice from the output
 * folder: once with a "color" command and once with a "view appexp" command, each given the
 * project type. It then handles textures in one of two ways. It either copies bundled texture
 * files into the output, or rewrites texture references in the generated .wrl files to point at a
 * URL. Each step's result is ANDed into one flag, so a failed step does not stop the steps after
 * it.
 */
using System.IO;
using System.Text.RegularExpressions;

using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
    class CreateAppearancesPostProcessor
    {
        private const string EvrevelTexturesURL = "http://www.vendor.example/Enterprise/textures/IFC";

        private InputData item;
        private Project project;
        private Database db;

        public CreateAppearancesPostProcessor(InputData item, Project project, Database db)
        {
            this.item = item;
            this.project = project;
            this.db = db;
        }

        internal bool Process(ProcessController controller)
        {
            // The chained assignment puts the same text into the controller status and the item
            // description, then logs it.
            Logger.Message(controller.Status = item.Description = "Generating appearances");
            bool success = ExportColors();
            // Because &= is used, ExportAppearance runs even when ExportColors failed. For
            // example, false followed by true still gives false.
            success &= ExportAppearance();
            if (project.Data.TextureLocation == Textures.Copy)
            {
                success &= CopyTextures();
            }
            else
            {
                // The empty default is always replaced by one of the two branches below.
                string texturesURL = "";
                if (project.Data.TextureLocation == Textures.Evrevel)
                {
                    texturesURL = EvrevelTexturesURL;
                }
                else
                {
                    // Any texture setting other than Copy or Evrevel uses the user-supplied
                    // TextureURL.
                    texturesURL = project.Data.TextureURL;
                }
                success &= SetTexturesLocation(texturesURL);
            }
            return success;
        }

        /// <summary>
        /// Runs kOmanagerExePath with the arguments color "&lt;ProjectType&gt;". For example, type
        /// CBIP gives color "CBIP". The working directory is the project output location. A nonzero
        /// exit code or any exception, such as a missing executable, is logged and returns false.
        /// </summary>
        private bool ExportColors()
        {
            bool success = true;
            try
            {
                System.Diagnostics.Process omanagerProcess = new System.Diagnostics.Process();
                string projectType = project.Data.ProjectType.ToString();
                omanagerProcess.StartInfo.Arguments = string.Format("color \"{0}\"", projectType);
                omanagerProcess.StartInfo.CreateNoWindow = true;
                omanagerProcess.StartInfo.FileName = Common.Common.kOmanagerExePath;
                // Standard output is redirected and drained before waiting for exit.
                omanagerProcess.StartInfo.RedirectStandardOutput = true;
                omanagerProcess.StartInfo.UseShellExecute = false;
                omanagerProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                omanagerProcess.StartInfo.WorkingDirectory = project.Data.OutputLocation;
                omanagerProcess.Start();
                // If the redirected output were not read, the child could block on a full pipe
                // while WaitForExit waits on the child, and both would stop.
                omanagerProcess.StandardOutput.ReadToEnd();
                omanagerProcess.WaitForExit();
                // The exit code is only valid after WaitForExit has returned.
                if (omanagerProcess.ExitCode != 0)
                {
                    Logger.Message("ExportColors exit code: {0}", omanagerProcess.ExitCode);
                    Logger.Message("ExportColors failed.");
                    success = false;
                }
                omanagerProcess.Close();
            }
            catch (System.Exception e)
            {
                Logger.Message("ExportColors threw an exception: {0}", e.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Same launch pattern as ExportColors, with the arguments view appexp
        /// "&lt;ProjectType&gt;". It reports failure the same way, through the exit code or an
        /// exception.
        /// </summary>
        private bool ExportAppearance()
        {
            bool success = true;
            try
            {
                System.Diagnostics.Process omanagerProcess = new System.Diagnostics.Process();
                string projectType = project.Data.ProjectType.ToString();
                omanagerProcess.StartInfo.Arguments = string.Format("view appexp \"{0}\"", projectType);
                omanagerProcess.StartInfo.CreateNoWindow = true;
                omanagerProcess.StartInfo.FileName = Common.Common.kOmanagerExePath;
                omanagerProcess.StartInfo.RedirectStandardOutput = true;
                omanagerProcess.StartInfo.UseShellExecute = false;
                omanagerProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                omanagerProcess.StartInfo.WorkingDirectory = project.Data.OutputLocation;
                omanagerProcess.Start();
                omanagerProcess.StandardOutput.ReadToEnd();
                omanagerProcess.WaitForExit();
                if (omanagerProcess.ExitCode != 0)
                {
                    Logger.Message("ExportAppearance exit code: {0}", omanagerProcess.ExitCode);
                    Logger.Message("ExportAppearance failed.");
                    success = false;
                }
                omanagerProcess.Close();
            }
            catch (System.Exception e)
            {
                Logger.Message("ExportAppearance threw an exception: {0}", e.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Rewrites a whole file in place. searchText is used as a regular-expression pattern and
        /// replaceText as a replacement pattern. The method always returns true, and I/O exceptions
        /// reach the caller.
        /// </summary>
        private bool ReplaceInFile(string fileName, string searchText, string replaceText)
        {
            // The whole file is read and the reader closed before the writer opens the same path,
            // because opening the StreamWriter truncates the file.
            StreamReader Reader = new StreamReader(fileName);
            string FileContents = Reader.ReadToEnd();
            Reader.Close();
            // Every match in the file is replaced, not just the first.
            FileContents = Regex.Replace(FileContents, searchText, replaceText);
            StreamWriter sw = new StreamWriter(fileName);
            sw.Write(FileContents);
            sw.Close();
            return true;
        }

        /// <summary>
        /// Looks in &lt;OutputLocation&gt;\&lt;Appearance&gt;\0, where &lt;Appearance&gt; is the
        /// value of StringConstants.DirectoryNames.Appearance. Only the top-level *.wrl files there
        /// are searched, and "../textures" is replaced with the URL. If the folder does not exist,
        /// GetFiles throws. Otherwise the method returns true.
        /// </summary>
        private bool SetTexturesLocation(string texturesURL)
        {
            string directory = project.Data.OutputLocation + @"\" + StringConstants.DirectoryNames.Appearance + @"\0";
            DirectoryInfo dirInfo = new DirectoryInfo(directory);
            FileInfo[] files = dirInfo.GetFiles("*.wrl");
            foreach (FileInfo file in files)
            {
                ReplaceInFile(file.FullName, "../textures", texturesURL);
            }
            return true;
        }

        /// <summary>
        /// Copies the top-level files from resources\appearance\textures next to the executing
        /// assembly into &lt;OutputLocation&gt;\&lt;Appearance&gt;\textures. It returns false only
        /// when the source folder is missing.
        /// </summary>
        private bool CopyTextures()
        {
            string texturesDir = Common.Common.AssemblyDirectory + @"\resources\appearance\textures";
            string targetDirectory = project.Data.OutputLocation + @"\" + StringConstants.DirectoryNames.Appearance + @"\textures";

            DirectoryInfo texturesInfo = new DirectoryInfo(texturesDir);
            if (!texturesInfo.Exists)
            {
                return false;
            }
            DirectoryInfo targetInfo = new DirectoryInfo(targetDirectory);
            if (!targetInfo.Exists)
            {
                // The target folder is created on demand, so a first run on an empty output
                // location works.
                Directory.CreateDirectory(targetInfo.FullName);
            }
            // Copy every texture in the textures directory
            foreach (FileInfo file in texturesInfo.GetFiles())
            {
                // The second argument true overwrites textures left by an earlier run.
                file.CopyTo(Path.Combine(targetInfo.ToString(), file.Name), true);
            }
            return true;
        }
    }
}
