/*
 * Post-processing step that runs an optional batch file, PrePostProcess.bat, located beside the
 * executing assembly; in the post-processing sequence it runs after index creation and before
 * connection points are mapped. A missing file means the step is skipped with success and the
 * status text left unchanged. When present, the script runs hidden in the project's output folder
 * with no error dialog, and this thread waits for it to exit; exit code 0 is success.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Evrevel.Enterprise.Manager.Common;
using Logger = Evrevel.Enterprise.Manager.Common.Logger;
using Path = System.IO.Path;
using File = System.IO.File;
using FileInfo = System.IO.FileInfo;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
    internal class CustomFixPrePostProcessor
    {
        private InputData item;
        private Project project;
        private Database db;

        public CustomFixPrePostProcessor(InputData item, Project project, Database db)
        {
            this.item = item;
            this.project = project;
            this.db = db;
        }

        internal bool Process(ProcessController controller)
        {
            bool ok = true;

            try
            {
                string batfile = "PrePostProcess.bat";
                batfile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), batfile);
                FileInfo fi = new FileInfo(batfile);
                if (fi.Exists)
                {
                    Logger.Message(controller.Status = item.Description = "Processing custom fixes");
                    // Output is not redirected here, so nothing has to be drained before
                    // WaitForExit.
                    Process process = new Process();
                    process.StartInfo.FileName = batfile;
                    // Arguments are the quoted assembly folder, then the project file name and
                    // project name without quotes, in that order; the script reads them by these
                    // positions.
                    process.StartInfo.Arguments = string.Format("\"{0}\" {1} {2}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Project.ProjectFilename, project.Data.Name);
                    process.StartInfo.WorkingDirectory = project.Data.OutputLocation;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.ErrorDialog = false;
                    process.Start();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        Logger.Message("PrePostProcess.bat exit code: {0}", process.ExitCode);
                        Logger.Message("PrePostProcess.bat failed.");
                        ok = false;
                    }
                    process.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Message("CustomFixPrePostProcessor.Process() threw an exception: {0}", ex.ToString());
                // Only an exception sets PROCESS_ERROR here; a nonzero exit just returns false,
                // and PostProcessor then marks the item failed at the end.
                item.State = InputData.ProcessState.PROCESS_ERROR;
                ok = false;
            }
            return ok;
        }
    }
}
