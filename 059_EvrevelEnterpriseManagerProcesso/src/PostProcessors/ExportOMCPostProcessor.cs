/*
 * Exports an OMC file when the project asks for one and gives a file name. It closes the project
 * database, then runs OMC.Native.exe from the folder of the executing assembly. The tool reads
 * everything in the output location and writes to the given file. A nonzero exit marks the item as
 * an error.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
    class ExportOMCPostProcessor
    {
        private InputData item;
        private Project project;
        private Database db;

        public ExportOMCPostProcessor(InputData item, Project project, Database db)
        {
            this.item = item;
            this.project = project;
            this.db = db;
        }

        internal bool Process(ProcessController controller)
        {
            // A disabled export or an empty file name counts as success.
            if(project.Data.ExportOMC && project.Data.OMCFilename.Length > 0)
            {
                Logger.Message(controller.Status = item.Description = "Exporting OMC file");
                return ExportOMC();
            }
            return true;
        }

        private bool ExportOMC()
        {
            // The database is closed before the tool starts and is not reopened here.
            db.Close();
            // For example, OutputLocation C:\out and OMCFilename C:\p.omc give "in=C:\out\*"
            // "out=C:\p.omc" log=0.
            string arguments = string.Format("\"in={0}\\*\" \"out={1}\"", project.Data.OutputLocation, project.Data.OMCFilename);
            arguments += " log=0";
            string ExecutableName = string.Format("{0}\\OMC.Native.exe", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            Process omanagerProcess = new Process();
            omanagerProcess.StartInfo.FileName = ExecutableName;
            omanagerProcess.StartInfo.Arguments = arguments;
            omanagerProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            omanagerProcess.StartInfo.CreateNoWindow = true;
            omanagerProcess.StartInfo.UseShellExecute = false;
            // Output is not redirected, so nothing needs to be read before WaitForExit.
            omanagerProcess.StartInfo.RedirectStandardOutput = false;
            omanagerProcess.StartInfo.RedirectStandardError = false;
            omanagerProcess.Start();
            omanagerProcess.WaitForExit();
            if (omanagerProcess.ExitCode != 0)
            {
                Logger.Message("OMC Export exit code: {0}", omanagerProcess.ExitCode);
                Logger.Message("OMC Exporting failed");
                // Unlike the appearance steps, a failure here also sets the item's state to error.
                item.State = InputData.ProcessState.ERROR;
                return false;
            }
            return true;
        }
    }
}
